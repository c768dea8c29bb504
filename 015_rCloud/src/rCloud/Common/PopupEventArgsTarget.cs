/*
 * Names the popups and validation-error displays a popup event can be aimed at. These cover
 * address, connection, equipment, location, offline test, post-test data, template, user profile,
 * edit flow, saved address and exhaust fan cases.
 */
using rCloud.Displayable;
using rCloud.TestClasses;
using rCloud.Services;

namespace rCloud.Common
{
    public enum PopupEventArgsTarget
    {
        AddressSavedPopup,
        ConnectionErrorPopup,
        EquipmentValidationErrors,
        LocationValidationErrors,
        NewConstLocationValidationErrors,
        OfflineTestValidationErrors,
        PostTestDataPopup,
        PreloadLocationValidationErrors,
        TemplateValidationErrors,
        UserProfileViewPopups,
        EditFlowEPValidationErrors,
        SavedAddressValidationErrors,
        ExhaustFanLocationErrors
    }
}
