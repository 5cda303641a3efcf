namespace MBOXConverterWizard
{
    /// <summary>
    /// The wizard's texts: the titles of its steps, the start button and the licence agreement
    /// shown on step 1.
    /// </summary>
    static class Resources
    {
        public const string EULA = "License Agreement";
        public const string InitialConvertorSettings = "Select Source";
        public const string YourBackup = "Select Mailboxes";
        public const string ConvertorProgress = "Convert";
        public const string Start = "Start";
        public const string LicenseAgreementRTF = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs18 License Agreement\par}";
    }
}
