/*
 * Plain holder for an account ID and its last-update time.
 */
using System;

namespace rCloud.Model
{
    public class LocalAccount
    {
        public string AccountId { get; set; }

        public DateTime LastUpdate { get; set; }
    }
}
