using System.Collections.Generic;

namespace rCloud.Common
{
    /// <summary>
    /// This class provides some info to determine if a given list needs to be updated,
    /// along with the updated list content (if provided).
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UpdateListResponse<T>
    {
        #region << PROPERTIES >>
        public bool NeedsUpdate { get; set; }
        public List<T> UpdatedList { get; set; }
        #endregion

        #region << CONSTRUCTORS >>
        /// <summary>
        /// UpdatedList defaults to null, so a response can report NeedsUpdate without carrying
        /// content. Readers must check it for null.
        /// </summary>
        public UpdateListResponse(bool needsUpdate, List<T> updatedList = null)
        {
            NeedsUpdate = needsUpdate;
            UpdatedList = updatedList;
        }
        #endregion
    }
}
