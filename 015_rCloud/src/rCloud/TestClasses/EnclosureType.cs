/*
 * Kinds of enclosure under test: house, duct or exhaust fan.
 */
namespace rCloud.TestClasses
{
    public enum EnclosureType
    {
        House,
        Duct,
        ExhaustFan
    }
}
