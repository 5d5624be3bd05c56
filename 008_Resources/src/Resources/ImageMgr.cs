/*
 * Builds a single shared table of button bitmaps read from PNG files embedded in the executing
 * assembly, then hands them out by ButtonImages key. The first GetInstance call runs the
 * constructor, which sets up the logger and dictionary and then loads every image; later calls
 * reuse that instance. A resource that fails to load is logged and left out, so GetButtonImage
 * returns null for it, as it does for keys never registered. Each lookup for a key returns the
 * same Bitmap object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using SELTEVIA.Util.Logging;


namespace Resources
{
  public sealed class ImageMgr
  {
    private readonly ILog m_log;

    /// <summary>
    /// Written only during construction; a key is present only if its image loaded.
    /// </summary>
    private readonly Dictionary <ButtonImages, Bitmap> m_buttonImages;


    private ImageMgr()
    {
      m_log = LogManager.GetLogger(GetType());
      m_buttonImages = new Dictionary <ButtonImages, Bitmap>();
      // Must come after the logger and dictionary are assigned, because each load writes to the
      // dictionary and failures go to the log.
      LoadButtonImages();
    }


    /// <summary>
    /// Returns the single instance of this class
    /// </summary>
    public static ImageMgr GetInstance()
    {
      // Created on first use, so the images are not read until an image is first requested.
      if (m_instance == null)
        m_instance = new ImageMgr();

      return m_instance;

    } // GetInstance()


    /// <summary>
    /// Returns the requested ButtonImage.
    /// </summary>
    /// <returns>The requested icon</returns>
    public Bitmap GetButtonImage (ButtonImages image)
    {
      // A missing key yields null rather than an exception, so callers must check the result
      // before using it.
      if (m_buttonImages.ContainsKey(image))
        return m_buttonImages[image];
      else
        return null;

    } // GetButtonImage()


    /// <summary>
    /// Gets the image from the embedded resources and saves it in the buttonImages dictionary.
    /// </summary>
    private void LoadButtonImage (ButtonImages image, string fileName)
    {
      try
      {
        // The resource name is the prefix plus the file name exactly, spaces included; for example
        // "Back.png" becomes "Resources.Images.Back.png".
        Bitmap bm = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("Resources.Images.{0}", fileName)));
        // Add throws for a key already present, which lands in the catch below, so the first
        // bitmap registered for a key is the one kept.
        m_buttonImages.Add(image, bm);
      }
      catch (Exception ex)
      {
        // Only this image is skipped; the remaining calls in LoadButtonImages still run.
        m_log.LocError("LoadButtonImage", "Failed to load button image: " + image.ToString(), ex);
      }

    } // LoadButtonImage()


    /// <summary>
    /// Call this from the constructor
    /// Loads the images from the resources into the dictionaty of images.
    /// </summary>
    private void LoadButtonImages()
    {
      // Each call stands alone, so one bad file does not stop the rest from loading.
      LoadButtonImage(ButtonImages.TransferAllData,             "All Data.png");
      LoadButtonImage(ButtonImages.TransferFromDate,            "From Date.png");
      LoadButtonImage(ButtonImages.TransferFromTripStart,       "From Trip Start.png");
      LoadButtonImage(ButtonImages.AutomaticOperation,          "Automatic Operation.png");
      LoadButtonImage(ButtonImages.ManualOperation,             "Manual Operation.png");
      LoadButtonImage(ButtonImages.BackToMainMenu,              "Back to Main Menu.png");
      LoadButtonImage(ButtonImages.Back,                        "Back.png");

      LoadButtonImage(ButtonImages.ContainerID,                 "Container ID.png");
      LoadButtonImage(ButtonImages.ContainerTime,               "Container Time.png");
      LoadButtonImage(ButtonImages.CorrectionFactors,           "Correction Factor.png");
      LoadButtonImage(ButtonImages.ProbeCalibration,            "Probe Calibration.png");
      LoadButtonImage(ButtonImages.PortOfLoadDischarge,         "Port Of Load.png");
      LoadButtonImage(ButtonImages.ContainerComment,            "Reefer Unit Comment.png");
      LoadButtonImage(ButtonImages.RetrievedFileStatus,         "Retrieved Files Status.png");
      LoadButtonImage(ButtonImages.ExitApplication,             "Exit LogMan II.png");
      LoadButtonImage(ButtonImages.ContainerSetup,              "Container Setup.png");
      LoadButtonImage(ButtonImages.FlashLoad,                   "Flash Load.png");
      LoadButtonImage(ButtonImages.TransferLogs,                "Transfer Logs.png");
      LoadButtonImage(ButtonImages.RetrieveTemperatureLog,      "Retrieve Temperature Log.png");
      LoadButtonImage(ButtonImages.RetrievePTILog,              "Retrieve PTI Log.png");
      LoadButtonImage(ButtonImages.RetrieveEventLog,            "Retrieve Event Log.png");
      LoadButtonImage(ButtonImages.SystemSettings,              "System Settings.png");
      LoadButtonImage(ButtonImages.ContainerTripStart,          "Trip Start.png");

      // The genset keys reuse the container files, each key getting its own Bitmap read from the
      // same resource.
      LoadButtonImage(ButtonImages.GensetID,                    "Container ID.png");
      LoadButtonImage(ButtonImages.GensetTime,                  "Container Time.png");
      LoadButtonImage(ButtonImages.GensetSetup,                 "Container Setup.png");
      LoadButtonImage(ButtonImages.Error,                       "delete.png");
      LoadButtonImage(ButtonImages.Check,                       "check.png");

      LoadButtonImage(ButtonImages.Metal,                       "Metal.png");
      LoadButtonImage(ButtonImages.BackArrow,                   "Back Arrow.png");
      LoadButtonImage(ButtonImages.IconA,                       "Icon A.png");
      LoadButtonImage(ButtonImages.IconNo,                      "Icon No.png");
      LoadButtonImage(ButtonImages.Wide,                        "Wide.png");
      LoadButtonImage(ButtonImages.Exit,                        "Exit.png");
      LoadButtonImage(ButtonImages.Settings,                    "Settings.png");
      LoadButtonImage(ButtonImages.Start,                       "Start.png");
    } // LoadButtonImages


    ///
    /// Attributes
    ///
    private static ImageMgr m_instance = null;

  } // ImageMgr
}
