/*
 * Defines a sealed marker attribute with two flags, AllMembers and Conditional, both false by
 * default.
 */
namespace Android.Runtime
{
    public sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;

        public PreserveAttribute()
        {
        }
    }
}
