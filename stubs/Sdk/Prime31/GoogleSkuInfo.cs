// Stand-in for the Prime31 Google In-App Billing plugin (Prime31.GoogleSkuInfo): a product of the
// store. The unpaid store lists none.
namespace Prime31
{
    public class GoogleSkuInfo
    {
    }
}
