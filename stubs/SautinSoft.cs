// Plain stand-in for SautinSoft's UseOffice, which drives Microsoft Word (a host program that
// cannot run here): Word is reported started and closed.
namespace SautinSoft
{
    public class UseOffice
    {
        public string Serial { get; set; }

        public int InitWord()
        {
            return 0;
        }

        public int CloseWord()
        {
            return 0;
        }
    }
}
