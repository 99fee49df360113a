// Replacement for the product-database library (MagiQpdSrv): the enumerations its callers name.
// Part-class values are this replacement's own numbers, also used in the database files (pc="...").
namespace MagiQpdSrv
{
    public enum partClassId
    {
        pcInvalid = 0,
        pcAirTerminal = 1001, pcDiffuser, pcAirValve, pcCeilingDiffuser, pcJetDiffuser, pcLinearDiffuser, pcPipePort,
        pcDryCooler, pcRadiator, pcValveRegulator, pcDXCoolingCoil, pcCollector, pcAirHandlingUnit, FAN, pcChilledBeam,
        pcOutdoorSupplyAirDevice, pcOutdoorExhaustAirDevice, pcOtherDuctComponent,
        straightPipe = 2001, pipeBendout90DegPipe, pipeBendout60DegPipe, pipeBendout45DegPipe, pipeBendout22DegPipe,
        pipeBendout15DegPipe, pipeTaperPipe, pipeElbow90DegPipe, pipeElbow60DegPipe, pipeElbow45DegPipe, pipeElbow22DegPipe,
        pipeElbow15DegPipe, caddyPipe, capPipe, flangePipe, flangedBendPipe, flexiblePipe, returnBendPipe,
        strainReliefFlangePipe, teePipe, crossPipe,
        straightDuct = 3001, flangeDuct, capDuct, spiralDuct, saddleDuct, teeDuct, turnDuct, flexibleDuct,
        flexibleConnectionDuct, taperDuct, elbow90DegDuct, elbow60DegDuct, elbow45DegDuct, elbow30DegDuct, elbow22DegDuct,
        elbow15DegDuct,
        straightCableTray = 4001, cableTrayTee, cableTrayCross, cableTrayElbowSplit, cableTrayElbowConcave,
        cableTrayElbowConvex, cableTrayReducer,
        straightConduit = 5001, conduitElbow, conduitTee, conduitCross, conduitCorner, conduitReducer,
        PC_BRANCH_PIPE_ELBOW = 6001, PC_BRANCH_PIPE_QUALITY, PC_BRANCH_PIPE_SEWING, PC_BRANCH_PIPE_SPIRAL, PC_BRANCH_PIPE_TEE,
        PC_BRANCH_PIPE_TEE_BODY, PC_BRANCH_PIPE_UNDEFINED,
        PC_JET_TERMINAL = 7001, PC_JET_TERMINAL_ACC, PC_JET_FAN, PC_JET_PLC, PC_JET_ACC, PC_JET_X, PC_EOLUS_FAN,
        PC_EOLUS_PROPELLER_FAN, PC_EOLUS_PLC, PC_EOLUS_ACC, PC_EOLUS_X, PC_EDA, PC_EDR, PC_EDE, PC_EDB, PC_EDGE, PC_EDM,
        PC_AXA, PC_EDS, PC_POGE, PC_ASM, PC_ASMMV, PC_ASB, PC_FLB, PC_SSR, PC_FSR, PC_AXB, PC_RDV_VZ, PC_DPC, PC_DHC,
        PC_DIFUSOR_RDK, PC_CONE_BACK_DRAFT_VALVE_WH, PC_CONE_BACK_DRAFT_VALVE_LH, PC_UMG, PC_TVOD, PC_REGISTER,
        PC_BACK_DRAFT_VALVE_M, PC_AIR_VALVE_REGULATOR, PC_AIR_VALVE_ELASTIC_REGULATOR, PC_AIR_VALVE_BUTTERFLY,
        PC_BACK_DRAFT_VALVE, PC_BACK_DRAFT_VALVE_2, PC_CROSSPIECE_COVER_GRILL, PC_ALUMINIUM_MANHOLE, PC_FIRE_DAMPER_F90,
        PC_FIRE_DAMPER_F120, PC_CEILING_SWITCH_MEMBRANE, PC_CEILING_SWITCH_RZB_20_230V, PC_CEILING_SWITCH_RZB_20_400V,
        PC_REGULATING_UNITS
    }

    public enum processId
    {
        NONE = 0, general, generalVentilation, generalHeating, generalCooling, airSupply, airExhaust, PROCESS_AVERAGE,
        AHU_AT_AIR_PROCESS_CALCULATION, prAirFlow, prExhaustAirFlow, prOutdoorAirFlow,
        prSupplyAirFlowPressurized, prDampedOutdoorAirFlow, prSmokeAirFlow,
        prCollIntLo, prCollIntUp, prCollLengthA, prCollLengthB, prCollLengthC, prSteamFlow,
        // One AHU process under the names its callers use.
        SUPPLY_AIR = airSupply, EXTRACT_AIR = airExhaust, prSupplyAirFlow = airSupply, prExtractAirFlow = airExhaust
    }

    /// Model units: mm, l/s, Pa, m/s, dB, W, °C, kg/s, l.
    public enum unitId
    {
        uniNone = 0,
        uniMm = 1, uniCm = 2, uniM = 3, uniInch = 4,
        uniLs = 10, uniLmin = 11, uniLh = 12, uniM3h = 13, uniM3s = 14, uniCfm = 15,
        uniPa = 20, uniKPa = 21, uniBar = 22, uniInWg = 23,
        uniMs = 30, uniFpm = 31,
        uniDbA = 40, uniGenericNoise = 41,
        uniW = 50, uniKW = 51, uniSpecificPower = 52,
        uniCelsius = 60, uniFahrenheit = 61,
        uniKgs = 70, uniKgh = 71,
        uniLiter = 80, uniM3 = 81
    }

    public enum systemTypeId { PRODUCT = 0, airSupply, airExhaust, AHU_SUPPLY_AIR, AHU_EXTRACT_AIR }

    public enum searchCriteriaId
    {
        scManufacturer = 1, scCode, scDescription, scQuickText, scAirFlow, scAirPressureDrop, scLiqFlow, scLiqPressureDrop,
        scAirEmission, scInstallationType, scIsAdjustable, scConnectionSize, scProductLength, scProductHeight,
        scIpMagnitude, scProductWidth, scIpType, scAttributes
    }

    public enum dataSourceIds { wspLocal = 0, wspCloud, DS_DOWNLOAD }

    public enum disciplineId { }
}
