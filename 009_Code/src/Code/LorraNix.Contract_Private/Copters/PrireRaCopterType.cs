namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum PrireRaCopterType
    {
        Unknown = 0,
        Ghost_2_0 = 1,
        Ghost_3_0 = 2,
        Bat_2_0 = 4,
        Bat_2_2 = 5,
        STG = 8,
        STG16 = 9,
        PTZIntegrated = 10,
        Bat_1_0 = 16,
        Delivery = 16,
        BatExpress = 18,
        Ghost_2_0_AutoRecharge = 19,
        UD10 = 20,
        WL10 = 21,
        Mini184 = 32,
        Fat_1 = 64,
        Octopus_1 = 128,
        FixedWing = 200,
        Helicopter = 201,
        VTOL = 202,
        // names the desktop's way-line timing uses
        Ghost = Ghost_2_0,
        Bat = Bat_2_0,
        Mini = Mini184,
        Max = 203,
        Jingwei = 204,
        // names the desktop (015) uses
        UNDEFINED = Unknown,
        E386r = 300,
        EH216,
        EH216_S_2018,
        EH216_S_SSJ_2,
        EH216_S_CANADA_SSJ,
        // names 015's FlightControlViewModel2 uses (issue 13)
        AT4N,
        AV230,
        E600,
        EH184,
        EH216S,
        Z30,
        Z50,
        TM_30,
        TM_30R,
        TMP_30B,
        TMP_30Z,
        VTOL_15,
    }
}
