/*
 * Holds a user's id and authentication token; the parameterless constructor leaves both null.
 */
namespace rCloudServiceClient.DataModel
{
    public class rCloudServiceUser
    {
        public string UserId { get; set; }

        public string AuthenticationToken { get; set; }

        public rCloudServiceUser(string id)
        {
            UserId = id;
        }

        public rCloudServiceUser() { }
    }
}
