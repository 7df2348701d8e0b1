// The namespace ImportCustomer names in a using line; the first commit uses nothing from it.
namespace Obbera.UI.Theme
{
}
