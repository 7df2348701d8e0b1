/*
 * Candidate EasyHeat favorite holding the module, caption and assigned slot. index starts at -1,
 * meaning no slot yet, and modulIndexInt gives the number that gets stored.
 */
namespace Obbera.Modul.Service
{
  internal struct InitialPageEntry
  {
    public ModulIndex modulIndex;
    public string strDescription;
    public int index;

    public InitialPageEntry(ModulIndex modulIndex_, string description)
    {
      modulIndex = modulIndex_;
      strDescription = description;
      index = -1;
    }

    public int modulIndexInt
    {
      get
      {
        return (int)modulIndex;
      }
    }
  }
}
