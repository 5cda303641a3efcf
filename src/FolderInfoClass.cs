namespace MBOXConverterWizard
{
    /// <summary>
    /// An entry of MainWindow's folder list.
    /// </summary>
    public class FolderInfoClass
    {
    }
}
