/*
 * Lists eleven menu item kinds, from HomePage to ReportProblem. Their order gives their underlying
 * values, 0 to 10.
 */
namespace LorvoNia.Models
{
    public enum MenuItemType
    {
        HomePage,
        Login,
        Register,
        RegisterLocation,
        AboutUs,
        ItemDetailPage,
        ContactUS,
        logout,
        changePassword,
        AuditMain,
        ReportProblem

    }
}
