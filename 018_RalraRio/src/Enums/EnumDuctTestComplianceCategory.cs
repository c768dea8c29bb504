namespace RalraRio.Enums
{
    public enum EnumDuctTestComplianceCategory
    {
        /// <summary>
        /// Implicit values run 0 to 4 in the order listed; inserting a member renumbers later ones.
        /// </summary>
        New,
        Replacement,
        Alteration,
        ReplacementUsingSmokeTest,
        AlterationUsingSmokeTest,
        /// <summary>
        /// Below every member, which are list indexes from 0: the app's import takes values above it.
        /// </summary>
        Unknown = -1
    }
}
