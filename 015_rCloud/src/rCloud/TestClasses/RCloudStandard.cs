/*
 * Test standards with fixed numbers 0 to 10; Unknown is 0, so it is also the enum's default value.
 */
namespace rCloud.TestClasses
{
    public enum RCloudStandard
    {
        Unknown = 0,
        RESNETChapter8 = 1,
        RESNET3802016 = 2,
        RESNET3802019 = 3,
        IECC = 4,
        IECC380 = 5,
        Title24 = 6,
        Weatherization = 7,
        ATTMA = 8,
        Generic = 9,
        ISO9972 = 10,
    }
}
