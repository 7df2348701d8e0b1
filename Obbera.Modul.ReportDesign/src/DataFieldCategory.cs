namespace Obbera.Modul.ReportDesign {
    /// <summary>
    /// A data field's name and its place in DataFieldsDialog's tree: categories joined by '$'
    /// ("Measurement$Pressure"), or "Hide" for fields the tree leaves out.
    /// </summary>
    struct DataFieldCategory {
        public string Name;
        public string Category;

        public DataFieldCategory(string name, string category) {
            Name = name;
            Category = category;
        }
    }
}
