/*
 * Kinds of change made to saved data: add, update or delete.
 */
namespace rCloud
{
    public enum SavedDataChangeType
    {
        Add,
        Update,
        Delete
    }
}
