#pragma warning disable 1591

// Resource ids the code uses that the designer files above do not hold; values are new and unique.
namespace rCloudMobile.Droid
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int rotation_anim1 = 2130771968;
			public const int rotation_anim2 = 2130771969;
			public const int slide_up_in = 2130771970;
			public const int slide_up_out = 2130771971;

			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation()
			{
			}
		}

		public partial class Attribute
		{
			public const int actionBarSize = 2130903040;
			public const int validationFormat = 2130903041;
			public const int non_empty_err_msg = 2130903042;
			public const int numeric_err_msg = 2130903043;
			public const int specific_length_err_msg = 2130903044;
			public const int pattern_err_msg = 2130903045;
			public const int min_length_err_msg = 2130903046;
			public const int default_err_msg = 2130903047;
			public const int validation_message = 2130903048;
		}

		public partial class Color
		{
			public const int rBlue = 2131034112;
			public const int rGreen = 2131034113;
			public const int rMedAmber = 2131034114;
		}

		public partial class Drawable
		{
			public const int Door_Fans = 2131165184;
			public const int Gauge_Connection = 2131165185;
			public const int address = 2131165186;
			public const int arrowBack = 2131165187;
			public const int back = 2131165188;
			public const int bingmaps = 2131165189;
			public const int building = 2131165190;
			public const int com_color_48x48 = 2131165191;
			public const int dm32_icon_median = 2131165192;
			public const int duct_icon = 2131165193;
			public const int fan_icon = 2131165194;
			public const int forwards = 2131165195;
			public const int gps = 2131165196;
			public const int handheld = 2131165197;
			public const int home_thermometer = 2131165198;
			public const int house_icon = 2131165199;
			public const int i_arrow_back = 2131165200;
			public const int ic_action_circle = 2131165201;
			public const int ic_arrow_back = 2131165202;
			public const int ic_arrow_back_white_24dp = 2131165203;
			public const int ic_check_accent_24dp = 2131165204;
			public const int ic_close = 2131165205;
			public const int ic_menu = 2131165206;
			public const int ic_spinner_b = 2131165207;
			public const int icon_ATD_24px = 2131165208;
			public const int icon_add = 2131165209;
			public const int icon_add_new_small = 2131165210;
			public const int icon_arrow_back = 2131165211;
			public const int icon_black_locked = 2131165212;
			public const int icon_checkmark = 2131165213;
			public const int icon_document = 2131165214;
			public const int icon_document_without_background = 2131165215;
			public const int icon_home_no_background = 2131165216;
			public const int icon_profile_head = 2131165217;
			public const int icon_snowflake_alt_drawable_2 = 2131165218;
			public const int icon_spiral_house_no_background = 2131165219;
			public const int locationpin = 2131165220;
			public const int multi_point_icon = 2131165221;
			public const int no_image_available_icon = 2131165222;
			public const int red_circle_fill = 2131165223;
			public const int repeated_single_point_icon = 2131165224;
			public const int round_arrow_drop_down_white_24 = 2131165225;
			public const int round_arrow_drop_up_white_24 = 2131165226;
			public const int round_button = 2131165227;
			public const int selectable_item_background_oval = 2131165228;
			public const int star_accept_icon = 2131165229;
			public const int thermostat = 2131165230;
			public const int xmark = 2131165231;
		}

		public partial class Id
		{
			public const int AcceptButton = 2131230720;
			public const int AutoTestStatus = 2131230721;
			public const int AutoTestStatusLayout = 2131230722;
			public const int BaselineBeforeCard = 2131230723;
			public const int BaselineBeforeSamples = 2131230724;
			public const int BgFade = 2131230725;
			public const int BrowseTestsListBox = 2131230726;
			public const int BrowseTestsProgress = 2131230727;
			public const int BusyProgressBar = 2131230728;
			public const int BusyText = 2131230729;
			public const int CancelButton = 2131230730;
			public const int CategorySubtitle = 2131230731;
			public const int CategoryTitle = 2131230732;
			public const int ChannelADisplay = 2131230733;
			public const int ChannelAUnit = 2131230734;
			public const int ChannelBDisplay = 2131230735;
			public const int ChannelBUnit = 2131230736;
			public const int DeleteSelectedTests = 2131230737;
			public const int EmailInput = 2131230738;
			public const int FanSpeed = 2131230739;
			public const int FanTestDateText = 2131230740;
			public const int FanTestExportIdText = 2131230741;
			public const int FanTestImage = 2131230742;
			public const int FanTestTitleText = 2131230743;
			public const int FanTestTypeText = 2131230744;
			public const int FlowEPTitlelabelText = 2131230745;
			public const int FlowResultText = 2131230746;
			public const int FragmentHost = 2131230747;
			public const int InducedPressureResultText = 2131230748;
			public const int LoginImpossibleText = 2131230749;
			public const int MyToolbar = 2131230750;
			public const int NewTestButton = 2131230751;
			public const int PasswordInput = 2131230752;
			public const int PressureSamplesTableHeader = 2131230753;
			public const int PressurizeCard = 2131230754;
			public const int PressurizeSamples = 2131230755;
			public const int PressurizeTitleText = 2131230756;
			public const int ProgressState = 2131230757;
			public const int RangeID = 2131230758;
			public const int RecoverLinkText = 2131230759;
			public const int RegisterLinkText = 2131230760;
			public const int ReloadButton = 2131230761;
			public const int ResultsCard = 2131230762;
			public const int ResultsCriteriaResultText = 2131230763;
			public const int ResultsCriteriaText = 2131230764;
			public const int ResultsGaugeSerialText = 2131230765;
			public const int ResultsPassFailLayout = 2131230766;
			public const int ResultsPassFailText = 2131230767;
			public const int RetryButton = 2131230768;
			public const int SavedAddress_Country = 2131230769;
			public const int SavedAddress_EditButton = 2131230770;
			public const int SavedAddress_Line = 2131230771;
			public const int SavedAddress_Name = 2131230772;
			public const int SavedFan_EditButton = 2131230773;
			public const int SavedFan_Image = 2131230774;
			public const int SavedFan_Model = 2131230775;
			public const int SavedFan_Name = 2131230776;
			public const int SavedFan_Sn = 2131230777;
			public const int SignInButton = 2131230778;
			public const int SplashFrame = 2131230779;
			public const int StaySignedInCheckBox = 2131230780;
			public const int TestLocation_ImageView = 2131230781;
			public const int TestsList = 2131230782;
			public const int TestsUploadedText = 2131230783;
			public const int UploadAllTestsFab = 2131230784;
			public const int ValidationErrorsList = 2131230785;
			public const int acceptButton = 2131230786;
			public const int acceptFoundLocation = 2131230787;
			public const int accept_button = 2131230788;
			public const int accuracyLevelResultText = 2131230789;
			public const int action_downloadFanTestPhotos = 2131230790;
			public const int action_grid_view = 2131230791;
			public const int action_list_view = 2131230792;
			public const int action_map_view = 2131230793;
			public const int action_select_view = 2131230794;
			public const int action_settings = 2131230795;
			public const int action_share = 2131230796;
			public const int action_showValleyExceptions = 2131230797;
			public const int action_show_photos = 2131230798;
			public const int action_sort_locations = 2131230799;
			public const int action_sort_locations_address = 2131230800;
			public const int action_sort_locations_date = 2131230801;
			public const int add_photo_button = 2131230802;
			public const int address2Text = 2131230803;
			public const int address2_input = 2131230804;
			public const int address2_input_layout = 2131230805;
			public const int addressCityText = 2131230806;
			public const int addressInput = 2131230807;
			public const int addressStateText = 2131230808;
			public const int addressText = 2131230809;
			public const int addressZipText = 2131230810;
			public const int address_2_layout = 2131230811;
			public const int address_2_text = 2131230812;
			public const int address_input = 2131230813;
			public const int address_input_layout = 2131230814;
			public const int address_layout = 2131230815;
			public const int address_text = 2131230816;
			public const int adjustedFlowResult = 2131230817;
			public const int adjustmentFactorResult = 2131230818;
			public const int areaLeakageUnitsSpinner = 2131230819;
			public const int areaPermeabilityUnitsSpinner = 2131230820;
			public const int areaUnitsSpinner = 2131230821;
			public const int atmosphericPressure = 2131230822;
			public const int atmosphericPressureLayout = 2131230823;
			public const int attmaSetup_accuracyLayout = 2131230824;
			public const int attmaSetup_buildingUseHeader = 2131230825;
			public const int attmaSetup_legalPlotLayout = 2131230826;
			public const int attmaSetup_permeabilityLayout = 2131230827;
			public const int attmaSetup_propertyIdLayout = 2131230828;
			public const int attmaSetup_testMethodHeader = 2131230829;
			public const int autoTestStatus = 2131230830;
			public const int autoTestStatusLayout = 2131230831;
			public const int backButton = 2131230832;
			public const int backgroundFade = 2131230833;
			public const int bgFade = 2131230834;
			public const int bottomSheet = 2131230835;
			public const int browseTestsLayoutRoot = 2131230836;
			public const int bt_GetWeather = 2131230837;
			public const int btnCancel = 2131230838;
			public const int btnNext = 2131230839;
			public const int btn_exhaust_fan_capture = 2131230840;
			public const int btn_exhaust_fan_retry = 2131230841;
			public const int btn_exhaust_fan_save_location = 2131230842;
			public const int buildingTypeSpinner = 2131230843;
			public const int building_type_text = 2131230844;
			public const int busyBgFade = 2131230845;
			public const int busyFade = 2131230846;
			public const int busyLayout = 2131230847;
			public const int busyProgress = 2131230848;
			public const int busyText = 2131230849;
			public const int busy_BgFade = 2131230850;
			public const int busy_Bg_Fade = 2131230851;
			public const int busy_Progress = 2131230852;
			public const int busy_ProgressBar = 2131230853;
			public const int busy_bg_fade = 2131230854;
			public const int busy_progress = 2131230855;
			public const int busy_progress_bar = 2131230856;
			public const int button = 2131230857;
			public const int button_manage_fans = 2131230858;
			public const int button_manage_fans_none = 2131230859;
			public const int cancelButton = 2131230860;
			public const int cancel_button = 2131230861;
			public const int cardScroller = 2131230862;
			public const int cardStack = 2131230863;
			public const int cardViewTestSets = 2131230864;
			public const int changeDeviceButton = 2131230865;
			public const int changeEquipmentLayout = 2131230866;
			public const int changeRangeButton = 2131230867;
			public const int channelADisplay = 2131230868;
			public const int channelAUnit = 2131230869;
			public const int channelBDisplay = 2131230870;
			public const int channelBUnit = 2131230871;
			public const int check = 2131230872;
			public const int cityInput = 2131230873;
			public const int city_input = 2131230874;
			public const int city_input_layout = 2131230875;
			public const int city_layout = 2131230876;
			public const int city_text = 2131230877;
			public const int clear_found_locations_button = 2131230878;
			public const int companyValue = 2131230879;
			public const int complianceItemSubDescription_checkBox = 2131230880;
			public const int complianceItem_checkBox = 2131230881;
			public const int complianceMultiChoice_label = 2131230882;
			public const int complianceMultiChoice_spinner = 2131230883;
			public const int complianceRecyclerView = 2131230884;
			public const int complianceUserEntry_editText = 2131230885;
			public const int connectGaugeButton = 2131230886;
			public const int connectedGaugeInclude = 2131230887;
			public const int connectedGaugeLayout = 2131230888;
			public const int content_frame = 2131230889;
			public const int coordinatorLayout = 2131230890;
			public const int correctedFlowResultText = 2131230891;
			public const int countrySpinner = 2131230892;
			public const int country_input = 2131230893;
			public const int country_input_layout = 2131230894;
			public const int country_spinner = 2131230895;
			public const int customUnitsLayout = 2131230896;
			public const int deleteButton = 2131230897;
			public const int deviceText = 2131230898;
			public const int dialog_checkbox = 2131230899;
			public const int disconnectGaugeButton = 2131230900;
			public const int door_fan_delete = 2131230901;
			public const int door_fan_model_spinner = 2131230902;
			public const int door_fan_name = 2131230903;
			public const int door_fan_serial_number = 2131230904;
			public const int door_fan_unable_to_edit = 2131230905;
			public const int editParametersButton = 2131230906;
			public const int editText = 2131230907;
			public const int editTextLayout = 2131230908;
			public const int edit_address_layout = 2131230909;
			public const int elevationInput = 2131230910;
			public const int elevationLayout = 2131230911;
			public const int elevationText = 2131230912;
			public const int elevation_text = 2131230913;
			public const int emailValue = 2131230914;
			public const int envelopeAreaInput = 2131230915;
			public const int envelopeAreaLayout = 2131230916;
			public const int envelopeAreaText = 2131230917;
			public const int equipmentItems = 2131230918;
			public const int et_AutoTestNotes = 2131230919;
			public const int et_PostTestInsideTemp = 2131230920;
			public const int et_PostTestOutsideTemp = 2131230921;
			public const int et_exhaust_fan_location_name = 2131230922;
			public const int et_exhaust_fan_notes = 2131230923;
			public const int et_exhaust_fan_target_flow = 2131230924;
			public const int eulaTextView = 2131230925;
			public const int exhaustLocationItemCopyButton = 2131230926;
			public const int exhaustLocationItemDeleteButton = 2131230927;
			public const int exhaustLocationItemDevice = 2131230928;
			public const int exhaustLocationItemName = 2131230929;
			public const int exhaustLocationItemNotesLabel = 2131230930;
			public const int exhaustLocationItemNotesValue = 2131230931;
			public const int exhaustLocationItemPassFail = 2131230932;
			public const int exhaustLocationItemRange = 2131230933;
			public const int exhaustLocationItemResult = 2131230934;
			public const int exhaustLocationItemSelectedCompliance = 2131230935;
			public const int exhaustLocationItemTargetFlow = 2131230936;
			public const int fanButton = 2131230937;
			public const int fanModelItemImage = 2131230938;
			public const int fanModelItemModel = 2131230939;
			public const int fanModelItemName = 2131230940;
			public const int fanSpeed = 2131230941;
			public const int findGaugesButton = 2131230942;
			public const int firstLineText = 2131230943;
			public const int fl_exhaust_fan_captured_properties = 2131230944;
			public const int fl_exhaust_fan_current_properties = 2131230945;
			public const int fl_exhaust_fan_current_range = 2131230946;
			public const int floorAreaInput = 2131230947;
			public const int floorAreaText = 2131230948;
			public const int floor_area_text = 2131230949;
			public const int flowEpSourceText = 2131230950;
			public const int flowPerAreaUnitsSpinner = 2131230951;
			public const int flowUnitsSpinner = 2131230952;
			public const int flow_ep_layout = 2131230953;
			public const int flow_ep_no_serial_checkbox = 2131230954;
			public const int foundGaugeSpinnerLabel = 2131230955;
			public const int foundGaugesLayout = 2131230956;
			public const int foundGaugesSpinner = 2131230957;
			public const int foundLocationAddress = 2131230958;
			public const int foundLocationElevation = 2131230959;
			public const int foundLocationFloorArea = 2131230960;
			public const int foundLocationMap = 2131230961;
			public const int foundLocationVolume = 2131230962;
			public const int foundLocationYearBuilt = 2131230963;
			public const int found_locations_container = 2131230964;
			public const int found_locations_text = 2131230965;
			public const int fragment_dialog_toolbar = 2131230966;
			public const int frameLayout = 2131230967;
			public const int gaugeButton = 2131230968;
			public const int gaugeProgress = 2131230969;
			public const int gaugeProgressLayout = 2131230970;
			public const int gaugeStatusText = 2131230971;
			public const int getCalibrationCertificateButton = 2131230972;
			public const int getRetrotecParametersButton = 2131230973;
			public const int go_to_profile_fab = 2131230974;
			public const int grid_pressures = 2131230975;
			public const int grid_view = 2131230976;
			public const int image = 2131230977;
			public const int imageView = 2131230978;
			public const int imageView1 = 2131230979;
			public const int imgMapImage = 2131230980;
			public const int includePhotosInReportCheckBox = 2131230981;
			public const int insideTemp = 2131230982;
			public const int insideTempLayout = 2131230983;
			public const int item_bottom_small_text = 2131230984;
			public const int item_left_top_text = 2131230985;
			public const int item_top_big_text = 2131230986;
			public const int iv_image = 2131230987;
			public const int iv_range = 2131230988;
			public const int languageSpinner = 2131230989;
			public const int layout_none_found = 2131230990;
			public const int layout_range_select = 2131230991;
			public const int layout_saved_fans = 2131230992;
			public const int lblAddress = 2131230993;
			public const int lblBuildingType = 2131230994;
			public const int lblElevation = 2131230995;
			public const int lblEnvelopArea = 2131230996;
			public const int lblFloorArea = 2131230997;
			public const int lblVolume = 2131230998;
			public const int lblYrConstructed = 2131230999;
			public const int lengthUnitsSpinner = 2131231000;
			public const int list_item_action_circle = 2131231001;
			public const int list_item_action_icon = 2131231002;
			public const int list_item_status_icon = 2131231003;
			public const int list_item_title_text = 2131231004;
			public const int list_item_validation_text = 2131231005;
			public const int locationItems = 2131231006;
			public const int locationItemsRefresher = 2131231007;
			public const int location_is_new_construction = 2131231008;
			public const int location_is_new_construction_check = 2131231009;
			public const int location_items = 2131231010;
			public const int locationsListView = 2131231011;
			public const int loginDescription = 2131231012;
			public const int lt_exhaust_fan_location_name = 2131231013;
			public const int lt_exhaust_fan_notes = 2131231014;
			public const int lt_exhaust_fan_target_flow = 2131231015;
			public const int lv_ComplianceResults = 2131231016;
			public const int mainToolbar = 2131231017;
			public const int main_drawer_layout = 2131231018;
			public const int main_nav_view = 2131231019;
			public const int mapContainer = 2131231020;
			public const int mapDataTextView = 2131231021;
			public const int massFlowUnitsSpinner = 2131231022;
			public const int massSpinnerHeaderTextView = 2131231023;
			public const int massUnitsSpinner = 2131231024;
			public const int menuBack = 2131231025;
			public const int menuForward = 2131231026;
			public const int menuReload = 2131231027;
			public const int menu_save_address = 2131231028;
			public const int menu_test_list_show_all = 2131231029;
			public const int menu_test_list_show_duct = 2131231030;
			public const int menu_test_list_show_ef = 2131231031;
			public const int menu_test_list_show_multi = 2131231032;
			public const int menu_test_list_show_rep = 2131231033;
			public const int menu_test_list_show_sp = 2131231034;
			public const int mobile_hotspot_settings = 2131231035;
			public const int modelSpinner = 2131231036;
			public const int my_addresses_list = 2131231037;
			public const int my_fans_list = 2131231038;
			public const int my_location_button = 2131231039;
			public const int nameText = 2131231040;
			public const int nameValue = 2131231041;
			public const int navHeaderText = 2131231042;
			public const int nav_about = 2131231043;
			public const int nav_locations = 2131231044;
			public const int nav_logout = 2131231045;
			public const int nav_profile = 2131231046;
			public const int nav_save_log = 2131231047;
			public const int nav_settings = 2131231048;
			public const int nav_view_log = 2131231049;
			public const int networkStatusLayout = 2131231050;
			public const int networkStatusText = 2131231051;
			public const int newLocationFAB = 2131231052;
			public const int newTestPassFailSetup_amountInputLayout = 2131231053;
			public const int newTestPassFailSetup_amountText = 2131231054;
			public const int newTestPassFailSetup_areaLayout = 2131231055;
			public const int newTestPassFailSetup_areaText = 2131231056;
			public const int newTestPassFailSetup_envelopeText = 2131231057;
			public const int newTestPassFailSetup_resultHeader = 2131231058;
			public const int newTestPassFailSetup_resultSpinner = 2131231059;
			public const int newTestPassFailSetup_resultUnitHeader = 2131231060;
			public const int newTestPassFailSetup_resultUnitSpinner = 2131231061;
			public const int newTestPassFailSetup_volumeLayout = 2131231062;
			public const int newTestPassFailSetup_volumeText = 2131231063;
			public const int newTestSelectCriteria_attmaBuildingAccuracyText = 2131231064;
			public const int newTestSelectCriteria_attmaBuildingUseSpinner = 2131231065;
			public const int newTestSelectCriteria_attmaLegalPlotText = 2131231066;
			public const int newTestSelectCriteria_attmaPermeabilityText = 2131231067;
			public const int newTestSelectCriteria_attmaPropertyIdText = 2131231068;
			public const int newTestSelectCriteria_attmaTestMethodSpinner = 2131231069;
			public const int newTestSelectCriteria_cancelButton = 2131231070;
			public const int newTestSelectCriteria_climateZoneHeader = 2131231071;
			public const int newTestSelectCriteria_climateZoneSpinner = 2131231072;
			public const int newTestSelectCriteria_content = 2131231073;
			public const int newTestSelectCriteria_envelopeAreaInputLayout = 2131231074;
			public const int newTestSelectCriteria_gaugeLocationHeader = 2131231075;
			public const int newTestSelectCriteria_gaugeLocationSpinner = 2131231076;
			public const int newTestSelectCriteria_isoEnvelopeAreaAccuracyLayout = 2131231077;
			public const int newTestSelectCriteria_isoEnvelopeAreaAccuracyText = 2131231078;
			public const int newTestSelectCriteria_isoEnvelopeAreaInputLayout = 2131231079;
			public const int newTestSelectCriteria_isoEnvelopeAreaText = 2131231080;
			public const int newTestSelectCriteria_isoFloorAreaAccuracyLayout = 2131231081;
			public const int newTestSelectCriteria_isoFloorAreaAccuracyText = 2131231082;
			public const int newTestSelectCriteria_isoFloorAreaInputLayout = 2131231083;
			public const int newTestSelectCriteria_isoFloorAreaText = 2131231084;
			public const int newTestSelectCriteria_isoTestMethodSpinner = 2131231085;
			public const int newTestSelectCriteria_isoVolumeAccuracyLayout = 2131231086;
			public const int newTestSelectCriteria_isoVolumeAccuracyText = 2131231087;
			public const int newTestSelectCriteria_isoVolumeInputLayout = 2131231088;
			public const int newTestSelectCriteria_isoVolumeText = 2131231089;
			public const int newTestSelectCriteria_locationTestFanHeader = 2131231090;
			public const int newTestSelectCriteria_locationTestFanSpinner = 2131231091;
			public const int newTestSelectCriteria_nextButton = 2131231092;
			public const int newTestSelectCriteria_requiredText = 2131231093;
			public const int newTestSelectCriteria_resnet380NumberStoriesInputLayout = 2131231094;
			public const int newTestSelectCriteria_resnet380NumberStoriesText = 2131231095;
			public const int newTestSelectCriteria_testDirectionHeader = 2131231096;
			public const int newTestSelectCriteria_testDirectionSpinner = 2131231097;
			public const int newTestSelectCriteria_title24AhuMethodSpinner = 2131231098;
			public const int newTestSelectCriteria_title24AllowableLeakageRateText = 2131231099;
			public const int newTestSelectCriteria_title24BuildingTypeSpinner = 2131231100;
			public const int newTestSelectCriteria_title24CodeStandardSpinner = 2131231101;
			public const int newTestSelectCriteria_title24ComplianceCategorySpinner = 2131231102;
			public const int newTestSelectCriteria_title24CoolingCapacityText = 2131231103;
			public const int newTestSelectCriteria_title24DuctLeakageFactorText = 2131231104;
			public const int newTestSelectCriteria_title24DuctTestLayout = 2131231105;
			public const int newTestSelectCriteria_title24FloorAreaLayout = 2131231106;
			public const int newTestSelectCriteria_title24FloorAreaText = 2131231107;
			public const int newTestSelectCriteria_title24HeatingCapacityText = 2131231108;
			public const int newTestSelectCriteria_title24MeasuredAhuAirflowLayout = 2131231109;
			public const int newTestSelectCriteria_title24MeasuredAhuAirflowText = 2131231110;
			public const int newTestSelectCriteria_title24TargetBlowerDoorAmountText = 2131231111;
			public const int newTestSelectCriteria_title24TestConditionsSpinner = 2131231112;
			public const int newTestSelectCriteria_title24TestMethodSpinner = 2131231113;
			public const int newTestSelectCriteria_title24TitleText = 2131231114;
			public const int newTestSelectCriteria_titleText = 2131231115;
			public const int newTest_title24TargetBlowerDoorAmountLayout = 2131231116;
			public const int new_test_select_standard_cancel_button = 2131231117;
			public const int new_test_select_standard_title = 2131231118;
			public const int new_test_select_standards_grid = 2131231119;
			public const int nextButton = 2131231120;
			public const int noExhaustFanLocationsHintText = 2131231121;
			public const int noGaugesLayout = 2131231122;
			public const int noGaugesText = 2131231123;
			public const int noSerialCheckBox = 2131231124;
			public const int noTestsText = 2131231125;
			public const int no_addresses_found_text = 2131231126;
			public const int no_fans_found_text = 2131231127;
			public const int no_locations_scroller = 2131231128;
			public const int notes = 2131231129;
			public const int notification_close_btn = 2131231130;
			public const int notification_layout = 2131231131;
			public const int notification_text = 2131231132;
			public const int number_layout = 2131231133;
			public const int number_text = 2131231134;
			public const int outsideTemp = 2131231135;
			public const int outsideTempLayout = 2131231136;
			public const int pauseControl = 2131231137;
			public const int pdf_image_pager = 2131231138;
			public const int pdfviewer = 2131231139;
			public const int percentUncertaintyResultText = 2131231140;
			public const int photoImageView = 2131231141;
			public const int photosRecycler = 2131231142;
			public const int photos_recycler = 2131231143;
			public const int postTestBaselineHeader = 2131231144;
			public const int postTestBaselineResults = 2131231145;
			public const int postTestBaselineTable = 2131231146;
			public const int posttestBaselineText = 2131231147;
			public const int posttestBaselineValues = 2131231148;
			public const int preTestBaselineHeader = 2131231149;
			public const int preTestBaselineResults = 2131231150;
			public const int preTestBaselineTable = 2131231151;
			public const int pressureTargetsTableValues = 2131231152;
			public const int pressureTargetsTitleText = 2131231153;
			public const int pressureUnitsSpinner = 2131231154;
			public const int pretestBaselineText = 2131231155;
			public const int pretestBaselineValues = 2131231156;
			public const int profile_pager = 2131231157;
			public const int profile_tabs = 2131231158;
			public const int profile_toolbar = 2131231159;
			public const int progress = 2131231160;
			public const int progressCircular = 2131231161;
			public const int progress_bar = 2131231162;
			public const int refreshGaugesButton = 2131231163;
			public const int refreshProgress = 2131231164;
			public const int remove_photo_button = 2131231165;
			public const int resetParametersButton = 2131231166;
			public const int resnet380_floorAreaInputLayout = 2131231167;
			public const int resnet380_floorAreaText = 2131231168;
			public const int resnet380_volumeInputLayout = 2131231169;
			public const int resnet380_volumeText = 2131231170;
			public const int results = 2131231171;
			public const int resumeControl = 2131231172;
			public const int retryControl = 2131231173;
			public const int rowCheckBox = 2131231174;
			public const int rowTextView1 = 2131231175;
			public const int rowTextView2 = 2131231176;
			public const int saveMenuItem = 2131231177;
			public const int saved_addresses_spinner = 2131231178;
			public const int saving_text = 2131231179;
			public const int search_again_button = 2131231180;
			public const int secondLineText = 2131231181;
			public const int serialLabelText = 2131231182;
			public const int serialText = 2131231183;
			public const int sfPdfViewer = 2131231184;
			public const int simulateCheckBox = 2131231185;
			public const int simulateLayout = 2131231186;
			public const int sp_exhaust_fan_test_passing_flow_determiners = 2131231187;
			public const int spinnerLogin = 2131231188;
			public const int spinner_fans = 2131231189;
			public const int squareFootageLayout = 2131231190;
			public const int squareFootageText = 2131231191;
			public const int stack_gauge_channel_1_display = 2131231192;
			public const int stack_gauge_channel_1_unit = 2131231193;
			public const int stack_gauge_channel_2_display = 2131231194;
			public const int stack_gauge_channel_2_unit = 2131231195;
			public const int stateInput = 2131231196;
			public const int state_input = 2131231197;
			public const int state_input_layout = 2131231198;
			public const int state_layout = 2131231199;
			public const int state_spinner = 2131231200;
			public const int state_spinner_label = 2131231201;
			public const int state_text = 2131231202;
			public const int statusLogin = 2131231203;
			public const int stopControl = 2131231204;
			public const int subTextParent = 2131231205;
			public const int submit_button = 2131231206;
			public const int suiteNumberText = 2131231207;
			public const int suite_input = 2131231208;
			public const int suite_input_layout = 2131231209;
			public const int suite_number_layout = 2131231210;
			public const int suite_number_text = 2131231211;
			public const int tab_layout = 2131231212;
			public const int tableLayoutTestSets = 2131231213;
			public const int temperatureUnitsSpinner = 2131231214;
			public const int template_selection_image_cover = 2131231215;
			public const int template_selection_text = 2131231216;
			public const int testMenuPostTestData = 2131231217;
			public const int testMenuTestChangeSetup = 2131231218;
			public const int testMenuTestNotes = 2131231219;
			public const int testSetTitle = 2131231220;
			public const int testTypeText = 2131231222;
			public const int test_address = 2131231223;
			public const int test_list_item_image = 2131231224;
			public const int test_location_clear_button = 2131231225;
			public const int test_location_distance_text = 2131231226;
			public const int test_location_get_location_layout = 2131231227;
			public const int test_location_image_map = 2131231228;
			public const int test_location_info_help_text1 = 2131231229;
			public const int test_location_info_help_text2 = 2131231230;
			public const int test_location_status_text = 2131231231;
			public const int test_location_text_accuracy = 2131231232;
			public const int test_location_text_latitude = 2131231233;
			public const int test_location_text_longitude = 2131231234;
			public const int test_location_validated_layout = 2131231235;
			public const int test_location_verify_button = 2131231236;
			public const int test_name_text = 2131231237;
			public const int test_photos_layout = 2131231238;
			public const int test_photos_list = 2131231239;
			public const int test_results_fan_cert_menu_item = 2131231240;
			public const int test_results_gauge_cert_menu_item = 2131231241;
			public const int test_results_photos_menu_item = 2131231242;
			public const int textViewTestStatus = 2131231243;
			public const int thirdLineText = 2131231244;
			public const int ti_PostTestInsideTemp = 2131231245;
			public const int ti_PostTestOutsideTemp = 2131231246;
			public const int title = 2131231247;
			public const int titleTextView = 2131231248;
			public const int title_text = 2131231249;
			public const int toolbar = 2131231250;
			public const int toolbar_exhaust_fan_location = 2131231251;
			public const int toolbar_test_location_gps_poor = 2131231252;
			public const int tv_PostTestDataValidation = 2131231253;
			public const int tv_exhaust_fan_status_text = 2131231254;
			public const int tv_label = 2131231255;
			public const int tv_range = 2131231256;
			public const int tv_result = 2131231257;
			public const int tv_test_chA = 2131231258;
			public const int tv_test_chB = 2131231259;
			public const int tv_test_flow = 2131231260;
			public const int tv_test_range = 2131231261;
			public const int tv_test_result_label = 2131231262;
			public const int tv_test_result_value = 2131231263;
			public const int unableToEditText = 2131231264;
			public const int unable_to_save_text = 2131231265;
			public const int unitsSetSpinner = 2131231266;
			public const int uploadText = 2131231267;
			public const int upload_button = 2131231268;
			public const int upload_control = 2131231269;
			public const int uploadsLayout = 2131231270;
			public const int variantsGridView = 2131231271;
			public const int velocityUnitsSpinner = 2131231272;
			public const int verified_location_address_text = 2131231273;
			public const int verified_location_address_verified_text = 2131231274;
			public const int verified_location_card = 2131231275;
			public const int verified_location_map_image = 2131231276;
			public const int verified_location_undo_button = 2131231277;
			public const int verify_address_button = 2131231278;
			public const int versionTextView = 2131231279;
			public const int view_pager = 2131231280;
			public const int volumeInput = 2131231281;
			public const int volumeLayout = 2131231282;
			public const int volumeText = 2131231283;
			public const int volumeUnitsSpinner = 2131231284;
			public const int volume_text = 2131231285;
			public const int weatherButton = 2131231286;
			public const int weatherDataTextView = 2131231287;
			public const int webView = 2131231288;
			public const int wifiSettingsButton = 2131231289;
			public const int windSpeed = 2131231290;
			public const int windSpeedLayout = 2131231291;
			public const int yearBuiltText = 2131231292;
			public const int year_built_text = 2131231293;
			public const int zillowDataTextView = 2131231294;
			public const int zipInput = 2131231295;
			public const int zip_input = 2131231296;
			public const int zip_input_layout = 2131231297;
			public const int zip_or_postal_code_layout = 2131231298;
			public const int zip_text = 2131231299;
			public const int editFlowEP_calibrationDateText = 2131232000;
			public const int editFlowEP_certificateNumberText = 2131232001;
			public const int editFlowEP_rangesList = 2131232002;
			public const int editFlowEP_resetAllButton = 2131232003;
			public const int editFlowEP_saveAllButton = 2131232004;
			public const int editFlowEP_subtitleText = 2131232005;
			public const int editFlowEPRange_aText = 2131232006;
			public const int editFlowEPRange_bText = 2131232007;
			public const int editFlowEPRange_cText = 2131232008;
			public const int editFlowEPRange_dText = 2131232009;
			public const int editFlowEPRange_fText = 2131232010;
			public const int editFlowEPRange_gText = 2131232011;
			public const int editFlowEPRange_kText = 2131232012;
			public const int editFlowEPRange_nameText = 2131232013;
			public const int editFlowEPRange_nText = 2131232014;
			public const int editFlowEPRange_polynomialLayout = 2131232015;
			public const int editFlowEPRange_resetButton = 2131232016;
			public const int editFlowEPRange_simpleLayout = 2131232017;
			public const int updateAvailableButton = 2131232018;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public partial class Layout
		{
			public const int AboutLayout = 2131427328;
			public const int Activity_Settings = 2131427329;
			public const int BrowseTests = 2131427330;
			public const int ExhaustFanTestLayout = 2131427331;
			public const int FanTestViewLayout = 2131427332;
			public const int FragMyInfo = 2131427333;
			public const int FragTestLocationBuilding = 2131427334;
			public const int FragTestLocationConditions = 2131427335;
			public const int GeneralListItem = 2131427336;
			public const int Login = 2131427337;
			public const int LoginLayout = 2131427338;
			public const int NewTestLocationView = 2131427339;
			public const int NewTestSelectStandard = 2131427340;
			public const int OfflineTestsBrowseActivity = 2131427341;
			public const int OfflineTestsUploadActivity = 2131427342;
			public const int PdfViewerActivity = 2131427343;
			public const int PhotoListItem = 2131427344;
			public const int PreloadLocation = 2131427345;
			public const int RadioImage = 2131427346;
			public const int SavedAddressLayout = 2131427347;
			public const int SavedFanLayout = 2131427348;
			public const int SinglePointTest = 2131427349;
			public const int TestCategoryGridItemView = 2131427350;
			public const int TestCategoryListItemView = 2131427351;
			public const int TestEquipment_View = 2131427352;
			public const int ThreeLineWindowLayout = 2131427353;
			public const int UserProfile = 2131427354;
			public const int WebViewLayout = 2131427355;
			public const int activity_new_test_select_criteria = 2131427356;
			public const int adapter_single_line_list_item = 2131427357;
			public const int adapter_two_line_list_item = 2131427358;
			public const int add_photo_layout = 2131427359;
			public const int add_test_list_item = 2131427360;
			public const int alert_error_item = 2131427361;
			public const int alert_errors = 2131427362;
			public const int card_range_image = 2131427363;
			public const int checkable_photo_album_item = 2131427364;
			public const int compliance_checklist = 2131427365;
			public const int compliance_item = 2131427366;
			public const int compliance_item_subdescription = 2131427367;
			public const int compliance_multi_choice = 2131427368;
			public const int compliance_user_entry = 2131427369;
			public const int dialog_checkbox = 2131427370;
			public const int dialog_fragment_edit_text_single_button = 2131427371;
			public const int edit_fan_dialog = 2131427372;
			public const int exhaust_fan_item = 2131427373;
			public const int exhaust_fan_properties = 2131427374;
			public const int fan_model_item = 2131427375;
			public const int fan_model_spinner_item = 2131427376;
			public const int found_gauge_adapter_layout = 2131427377;
			public const int found_location_item = 2131427378;
			public const int fragment_edit_address = 2131427379;
			public const int fragment_exhaust_fan_location = 2131427380;
			public const int fragment_fantest_browse_photos = 2131427381;
			public const int fragment_full_screen_image = 2131427382;
			public const int fragment_imagepager = 2131427383;
			public const int fragment_myaddresses_list = 2131427384;
			public const int fragment_myfans_list = 2131427385;
			public const int fragment_new_fan_dialog = 2131427386;
			public const int fragment_offline_tests_found_locations = 2131427387;
			public const int fragment_post_test_data = 2131427388;
			public const int fragment_setup_fan = 2131427389;
			public const int fragment_test_location_gps = 2131427390;
			public const int fragment_test_notes = 2131427391;
			public const int fragment_test_results_compliance = 2131427392;
			public const int fragment_test_results_report = 2131427393;
			public const int history_test_template = 2131427394;
			public const int item_newtest_attma_test = 2131427395;
			public const int item_newtest_iso_format = 2131427396;
			public const int item_newtest_passfai_setup = 2131427397;
			public const int item_newtest_resnet380 = 2131427398;
			public const int item_newtest_title24_ducttest = 2131427399;
			public const int item_test_result_compliance = 2131427400;
			public const int main = 2131427401;
			public const int multiPointTestActivity = 2131427402;
			public const int nav_header = 2131427403;
			public const int new_test_select_variant = 2131427404;
			public const int new_test_template_select = 2131427405;
			public const int radio_test_photos_row = 2131427406;
			public const int repeat_test_layout = 2131427407;
			public const int row_with_1_checkbox_2_textviews = 2131427408;
			public const int selectbytemplate = 2131427409;
			public const int spinner_grey_item_up_down = 2131427410;
			public const int submit_test_dialog = 2131427411;
			public const int testSetCardView = 2131427412;
			public const int test_equipment_fragment_layout = 2131427413;
			public const int test_location_address_fragment = 2131427414;
			public const int test_results_tabs_activity = 2131427415;
			public const int activity_edit_flow_ep = 2131427500;
			public const int item_edit_flow_ep_range = 2131427501;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public partial class Menu
		{
			public const int DeleteSelectedTests = 2131492864;
			public const int drawer_menu = 2131492865;
			public const int edit_address_toolbar_menu = 2131492866;
			public const int menu_main_page = 2131492867;
			public const int report_viewer_menu = 2131492868;
			public const int save = 2131492869;
			public const int set_location_menu = 2131492870;
			public const int system_generic_save = 2131492871;
			public const int test_list_filter_menu = 2131492872;
			public const int test_menu = 2131492873;
			public const int test_results_edit_menu = 2131492874;
			public const int testphotosmenu = 2131492875;
			public const int web_view_menu = 2131492876;

			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Menu()
			{
			}
		}

		public partial class Mipmap
		{
			public const int arrow_back = 2131558400;

			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Mipmap()
			{
			}
		}

		public partial class String
		{
			public const int BackButtonDialogMessageLocationOnly = 2131693567;
			public const int NoTestFanSelected = 2131693568;
			public const int PleaseEnterNewAddress = 2131693569;
			public const int PostTestData = 2131693570;
			public const int TapToSelectTestFan = 2131693571;
			public const int gps_validation = 2131693572;
			public const int location_validation = 2131693573;
			public const int menu_test_location = 2131693574;
			public const int notification_action = 2131693575;
			public const int request = 2131693576;
			public const int save_changes_popup = 2131693577;
			public const int str_ok = 2131693578;
			public const int user_profile_save_door_fan = 2131693579;
		}

		public partial class Style
		{
			public const int AppTheme = 2131755008;
			public const int LoginDialogTheme = 2131755009;
			public const int MyTheme_Base = 2131755010;
			public const int MyTheme_Splash = 2131755011;
		}

		public partial class Styleable
		{
			public static int[] ValidatingTextInputEditText = new int[] {
				Attribute.validationFormat, Attribute.non_empty_err_msg, Attribute.numeric_err_msg, Attribute.specific_length_err_msg, Attribute.pattern_err_msg, Attribute.min_length_err_msg, Attribute.default_err_msg, Attribute.validation_message };
			public const int ValidatingTextInputEditText_validationFormat = 0;
			public const int ValidatingTextInputEditText_non_empty_err_msg = 1;
			public const int ValidatingTextInputEditText_numeric_err_msg = 2;
			public const int ValidatingTextInputEditText_specific_length_err_msg = 3;
			public const int ValidatingTextInputEditText_pattern_err_msg = 4;
			public const int ValidatingTextInputEditText_min_length_err_msg = 5;
			public const int ValidatingTextInputEditText_default_err_msg = 6;
			public const int ValidatingTextInputEditText_validation_message = 7;
		}
	}
}
#pragma warning restore 1591
