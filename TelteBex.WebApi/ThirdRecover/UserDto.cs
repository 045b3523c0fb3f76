/*
 * Plain data holders for a user's id, name, permission, avatar and face data; UserPhotoDto carries
 * only the extension and face data fields.
 */
namespace TelteBex.WebApi.ThirdRecover
{
    public class UserDto
    {
        public string id { get; set; }
        public string name { get; set; }
        public string permission { get; set; }
        public string avatar_url { get; set; }
        public string extension { get; set; }
        public string userFaceData { get; set; }
    }
    public class UserPhotoDto
    {
        public string Extension { get; set; }
        public string UserFaceData { get; set; }
    }
}
