namespace ElnoRex.Obbera350_2010
{
    /// <summary> Smoke numbers, oil derivative and heat-carrier temperature of a smoke measurement. </summary>
    public struct RusszOelWTT350
    {
        public int SmokeNumber1;
        public int SmokeNumber2;
        public int SmokeNumber3;
        public int SmokeNumberMean;
        public global::OilDerivatives OilDerivate;
        public float WTT;
        public string UnitWTT;
    }
}
