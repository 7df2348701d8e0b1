namespace ElnoRex.Obbera350_2010
{
    /// <summary> One line of an instrument view: the ident shown and its unit. </summary>
    public struct UserView350
    {
        public uint dwIdent;
        public string strUnit;
        public string strViewIdent;
        public Einheit unit;
    }
}
