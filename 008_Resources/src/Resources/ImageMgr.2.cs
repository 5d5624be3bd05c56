using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Util;

namespace Resources
{
	/// <summary>
	/// None is never loaded, so GetButtonImage always returns null for it.
	/// </summary>
	public enum ButtonImages
	{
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
		Check
	}

	/// <summary>
	/// Single shared store of button bitmaps, all loaded when the instance is first requested.
	/// </summary>
	public sealed class ImageMgr
    {
        private static ImageMgr m_instance = null;
        private readonly Log m_log;
        private readonly Dictionary<ButtonImages, Bitmap> m_buttonImages;

        /// <summary>
        /// The log and dictionary must exist before LoadButtonImages runs, since it uses both.
        /// </summary>
        private ImageMgr()
        {
            m_log = LogManager.GetLogger(GetType());
            m_buttonImages = new Dictionary<ButtonImages, Bitmap>();

            LoadButtonImages();
        }

        public static ImageMgr GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ImageMgr();
            }

            return m_instance;
        }

        /// <summary>
        /// Every caller gets the same Bitmap object, so callers must not dispose it. Returns null
        /// for None or for an image that failed to load.
        /// </summary>
        public Bitmap GetButtonImage(ButtonImages image)
        {
            if (m_buttonImages.ContainsKey(image))
            {
                return m_buttonImages[image];
            }

            return null;
        }

		// ----------------------------------------------------------------------
		private void LoadButtonImage(ButtonImages image, string fileName)
		{
            try
            {
                // The resource name is "Resources.Images." plus the file name, e.g.
                // "Resources.Images.Back.png". A missing resource or bad image throws here and is
                // logged, leaving the key absent.
                var bitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("Resources.Images.{0}", fileName)));
                // Add throws on a repeated key; that is logged too, and the first bitmap stays.
                m_buttonImages.Add(image, bitmap);
            }
            catch (Exception e)
            {
                m_log.Error("LoadButtonImage", "Failed to load button image: " + image.ToString(), e);
            }
        }

		// ----------------------------------------------------------------------
        private void LoadButtonImages()
        {
            LoadButtonImage(ButtonImages.TransferAllData, "All Data.png");
            LoadButtonImage(ButtonImages.TransferFromDate, "From Date.png");
			LoadButtonImage(ButtonImages.TransferFromTripStart, "From Trip Start.png");
			LoadButtonImage(ButtonImages.AutomaticOperation,	"Automatic Operation.png");
			LoadButtonImage(ButtonImages.ManualOperation, "Manual Operation.png");
			LoadButtonImage(ButtonImages.BackToMainMenu, "Back to Main Menu.png");
			LoadButtonImage(ButtonImages.Back, "Back.png");
			LoadButtonImage(ButtonImages.ContainerID, "Container ID.png");
			LoadButtonImage(ButtonImages.ContainerTime, "Container Time.png");
			LoadButtonImage(ButtonImages.CorrectionFactors, "Correction Factor.png");
			LoadButtonImage(ButtonImages.ProbeCalibration, "Probe Calibration.png");
			LoadButtonImage(ButtonImages.PortOfLoadDischarge, "Port Of Load.png");
			LoadButtonImage(ButtonImages.ContainerComment, "Reefer Unit Comment.png");
			LoadButtonImage(ButtonImages.RetrievedFileStatus, "Retrieved Files Status.png");
			LoadButtonImage(ButtonImages.ExitApplication, "Exit LogMan II.png");
			LoadButtonImage(ButtonImages.ContainerSetup, "Container Setup.png");
			LoadButtonImage(ButtonImages.FlashLoad, "Flash Load.png");
			LoadButtonImage(ButtonImages.TransferLogs, "Transfer Logs.png");
			LoadButtonImage(ButtonImages.RetrieveTemperatureLog, "Retrieve Temperature Log.png");
			LoadButtonImage(ButtonImages.RetrievePTILog, "Retrieve PTI Log.png");
			LoadButtonImage(ButtonImages.RetrieveEventLog, "Retrieve Event Log.png");
			LoadButtonImage(ButtonImages.SystemSettings, "System Settings.png");
			LoadButtonImage(ButtonImages.ContainerTripStart, "Trip Start.png");
			// Genset buttons reuse the container pictures, each as its own Bitmap.
			LoadButtonImage(ButtonImages.GensetID, "Container ID.png");
			LoadButtonImage(ButtonImages.GensetTime, "Container Time.png");
			LoadButtonImage(ButtonImages.GensetSetup, "Container Setup.png");
			LoadButtonImage(ButtonImages.Error, "delete.png");
			LoadButtonImage(ButtonImages.Check, "check.png");
		}
	}
}
