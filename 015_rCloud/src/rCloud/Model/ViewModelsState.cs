/*
 * Bundles six view model instances in one object so their combined state can be stored or passed
 * together; each property starts as null.
 */
using rCloud.ViewModel;

namespace rCloud.Model
{
    public class ViewModelsState
    {
        public AutoTestViewModel AutoTest { get; set; }
        public ExhaustFanTestViewModel ExhaustFanTest { get; set; }
        public TestLocationViewModel TestLocation { get; set; }
        public EquipmentSetupViewModel EquipmentSetup { get; set; }
        public TestSetupViewModel TestSetup { get; set; }
        public ComplianceChecklistViewModel ComplianceChecklist { get; set; }
    }
}
