/*
 * Enclosure kinds, from houses and residential or commercial buildings to ducts.
 */
namespace ZennoLia
{
    public enum TestEnclosureType
    {
        House,
        ResidentialLowRise,
        ResidentialHighRise,
        Office,
        CommercialLowRise,
        CommercialHighRise,
        Duct,
        CommercialDuct,
    }
}
