namespace Obbera.Base
{
  public static class Address
  {
    // Whether the location writes the ZIP code before the city (as in most of Europe).
    public static bool IsZIPBeforeCity()
    {
      switch (Localize.Location.LCID)
      {
        case 1033: // en-US
        case 2057: // en-GB
        case 4105: // en-CA
        case 3081: // en-AU
          return false;
      }
      return true;
    }

    public static string CompleteCity(string zipCode, string city)
    {
      if (zipCode.Length == 0)
        return city;
      if (city.Length == 0)
        return zipCode;
      return IsZIPBeforeCity() ? zipCode + " " + city : city + " " + zipCode;
    }
  }
}
