using System.Reflection;

namespace ElnoRex.Obbera350_2010
{
    /// <summary>
    /// A location of a 2010-family instrument: the location with the folder and measuring place
    /// the instrument keeps it in.
    /// </summary>
    public class LocationDescr2010 : LocationDescr
    {
        internal FOLDERINFO Folder;
        internal MEASPLACEINFO MeasPlace;
        public ushort usFuelId;

        public LocationDescr2010()
        {
        }

        /// <summary> A copy of the location, kept in that folder and measuring place. </summary>
        public LocationDescr2010(LocationDescr location, uint dwFolderNr, uint dwMeasPlaceNr)
        {
            foreach (FieldInfo field in typeof(LocationDescr).GetFields())
                field.SetValue(this, field.GetValue(location));
            LocationDescr2010 location2010 = location as LocationDescr2010;
            if (location2010 != null)
            {
                Folder = location2010.Folder;
                MeasPlace = location2010.MeasPlace;
                usFuelId = location2010.usFuelId;
            }
            Folder.dwFolderNr = dwFolderNr;
            Folder.ecFolderName = strFolder;
            MeasPlace.stMeasPlaceHeader.dwFolderNr = dwFolderNr;
            MeasPlace.stMeasPlaceHeader.dwMeasPlaceNr = dwMeasPlaceNr;
            MeasPlace.stMeasPlaceHeader.ecName = strLocation;
        }

        /// <summary> The name RemoveLocations is given for this location ("folder\location"). </summary>
        public string strDeleteName
        {
            get { return strFolder + @"\" + strLocation; }
        }
    }
}
