/*
 * Holds a user name and password per resource as a SQLite row keyed by resource name; the empty
 * constructor lets SQLite create instances.
 */
using SQLite;

namespace rCloud.Model
{
    public class UserCredential
    {
        [PrimaryKey]
        public string ResourceName { get; set; }
		public string UserName { get; set; }
        public string Password { get; set; }

        public UserCredential() { }

	    public UserCredential(string resource, string username, string password)
	    {
	        ResourceName = resource;
	        UserName = username;
	        Password = password;

	    }
    }
}
