using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Every screen's string group in one place (App.AppStrings). The groups translate on each
    /// read, so one instance serves the whole run.
    /// </summary>
    public class AllStrings
    {
        public AboutStrings About { get; } = new AboutStrings();
        public ApplicationStrings App { get; } = new ApplicationStrings();
        public TestStrings AutoTest { get; } = new TestStrings();
        public ButtonAndDialogStrings ButtonsAndDialogs { get; } = new ButtonAndDialogStrings();
        public ConverterStrings Converter { get; } = new ConverterStrings();
        public DataManagerStrings DataManagers { get; } = new DataManagerStrings();
        public EditFlowEPStrings EditFlowEP { get; } = new EditFlowEPStrings();
        public EquipmentSetupStrings EquipmentSetup { get; } = new EquipmentSetupStrings();
        public ErrorStrings Errors { get; } = new ErrorStrings();
        public FanTestStrings FanTest { get; } = new FanTestStrings();
        public LoginStrings Login { get; } = new LoginStrings();
        public MainStrings Main { get; } = new MainStrings();
        public OfflineTestStrings OfflineTests { get; } = new OfflineTestStrings();
        public SettingsStrings Settings { get; } = new SettingsStrings();
        public TemplateStrings Template { get; } = new TemplateStrings();
        public TestCategoryStrings TestCategory { get; } = new TestCategoryStrings();
        public TestLocationStrings TestLocation { get; } = new TestLocationStrings();
        public TestResultsStrings TestResults { get; } = new TestResultsStrings();
        public TestSetupStrings TestSetup { get; } = new TestSetupStrings();
        public UserProfileStrings UserProfile { get; } = new UserProfileStrings();
    }

    /// <summary>
    /// Texts of the application itself (background notices).
    /// </summary>
    public class ApplicationStrings
    {
        public string BackgroundDataSyncComplete => LocalizationManager.Translate("BackgroundDataSyncComplete");
    }
}
