// The namespace Customer.cs names in a using line; the first commit uses nothing from it.
namespace Obbera.Crypt
{
}
