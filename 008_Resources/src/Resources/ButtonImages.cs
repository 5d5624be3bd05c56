/*
 * Names every button image the application can request; ImageMgr loads a bitmap for most of them,
 * while None, UnitSerial, HourMeter, FuelTankSize and FuelWarningLevel get no bitmap, so lookups
 * for them return null.
 */
namespace Resources
{
  public enum ButtonImages
  {
    /// <summary>
    /// Placeholder key; no image is ever registered for it.
    /// </summary>
    None,

    AutomaticOperation,
    Back,
    BackToMainMenu,
    ExitApplication,
    ContainerID,
    ContainerTime,
    ContainerTripStart,
    ContainerSetup,
    ContainerComment,
    CorrectionFactors,
    FlashLoad,
    ManualOperation,
    RetrievedFileStatus,
    SystemSettings,
    PortOfLoadDischarge,
    ProbeCalibration,
    RetrieveTemperatureLog,
    RetrieveEventLog,
    RetrievePTILog,
    TransferLogs,
    TransferAllData,
    TransferFromDate,
    TransferFromTripStart,
    UnitSerial,
    GensetID,
    GensetTime,
    GensetSetup,
    HourMeter,
    FuelTankSize,
    FuelWarningLevel,

    Error,
    Check,

    Metal,
    BackArrow,
    IconA,
    IconNo,
    Wide,
    Exit,
    Settings,
    Start
  }
}
