/*
 * Fixed profile for admin-written content: a localized name and a constant image. Assigned values
 * are ignored.
 */
namespace drataVio.models.profiles
{
    public class AdminProfile : IAdminProfile
    {
        public void Accept(IProfileView view) { view.Visit(this); }
        
        public string name { get { return Models.i18n.Get("admin"); } set { } }
        public string image { get { return "1.1.1"; } set { } }
    }
}
