// Stand-in for NValidate's Demand (argument checks): Demand.That(value, name) starts a check.
namespace NValidate.Framework
{
    public static class Demand
    {
        public static Demand<T> That<T>(T value, string name)
        {
            return new Demand<T>(value, name);
        }
    }
}
