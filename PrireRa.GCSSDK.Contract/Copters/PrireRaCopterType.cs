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
        // other airframes the desktop's converters (015) name
        EH184 = 400, EH216_BAT, EH216_BAT_Q, EH216_BAT_U, PRIRERA184, EHANGNX, PRIRERA216, MCT_H16_4G_A, EG425, EG425_A, EG425_F,
        EG425_S, EG425_S_F, EH216_9, EH216_10, EH216_A, EH216_F, EH216_S, EH216_SA, EH216_S_F, EH216H, EH216S,
        PrireRaCopterTypeCP04P, PrireRaCopterTypeCP0420, PrireRaCopterTypeEH184, PrireRaCopterTypeEH184P, PrireRaCopterTypeCP015A,
        PrireRaCopterTypeEH216_S, PrireRaCopterTypeCP030,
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
        H120, H120_3rd, SEU2, GX4, // the six-rotor types FCSFirmwareUpdateViewModel backs parameters up for
        EBEE2, EBEE_Plus, E20, E20_Standard, Vertex30, // CopterConfigViewModel (compass with a ball camera, auto-recharge)
        EHPV400,
        EHPV800,
        AF05,
        AF03,
        AG1,
        AG1S,
        EH216S_G,
        AF05S,
        AF05SL,
        AF05_L,
        GogglesSurvey_Payload,
        Q纯电系列,
        E216, E386, // ParamsCheckingItemModel picks the parameter list to check by these
        X8_UNKNOWN, PRIRERA184Pro, PRIRERA216_PRO, X8_UNKNOWN_PRO, PRIRERA216_X8_UNKNOWN_TEST, EVTOL, // ApTypeAndCopterTypeToParamSettingViewConverter
        // names 015's FlightControlViewModel2 uses
        AT4N,
        AV230,
        E600,
        Z30,
        Z50,
        TM_30,
        TM_30R,
        TMP_30B,
        TMP_30Z,
        VTOL_15,
        GHOST_USGK_STANDARD, // 015's copter-type view converter (shown as a Ghost)
    }
}
