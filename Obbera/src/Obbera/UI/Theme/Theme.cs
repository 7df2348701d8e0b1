// ImportCustomer names this namespace in a using line but uses nothing from it.
namespace Obbera.UI.Theme
{
}
