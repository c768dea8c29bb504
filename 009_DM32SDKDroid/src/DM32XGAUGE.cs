using System;


using System.Net.NetworkInformation;
using System.Net.Sockets;

using DM32SDKBase;

namespace DM32SDK.Droid
{
    /// <summary>
    /// DM32 gauge model on a configurable TCP port. Operations this model does not support are
    /// overridden to return fixed results and send nothing.
    /// </summary>
    public class DM32XGauge : DM32Gauge
    {
        public readonly int TcpPort;

        public DM32XGauge(DM32Manager manager, string serial, string ipAddress, int port) : base(manager, serial, ipAddress, port)
        {
            // Construction fails unless the manager reports an authorized API key. The base
            // constructor has already run by the time this check is made.
            if (!manager.IsAuthorized())
            {
                throw new Exception("Invalid API key detected. API use not authorized.");
            }
            TcpPort = port;
        }

        /// <summary>
        /// Refreshes cached settings with one Get call each. GetPressureAMode is called twice. The
        /// first exception stops the sequence, and the base gauge is disposed.
        /// </summary>
        public override void UpdateAllProperties()
        {
            try
            {
                GetFirmwareVersion();
                GetSerialNumber();

                GetCalibrationDate();

                GetMfgDate();

                GetDevice();

                GetRange();
                GetTargetPressure();

                GetCurrentPressureA();
                GetPressureAMode();
                GetCurrentPressureB();
                GetDisplayA();
                GetDisplayB();
                GetFanSpeed();

                GetModeDisplay();
                GetTimeAveraging();

                GetEnclosureArea();
                GetEnclosureNValue();
                GetEnclosureVolume();
                GetBaselinePressure();
                GetAutoZeroStatus();
                GetAutoZeroInterval();
                GetPressureAMode();
                GetAtPressureStatus();
                GetDefaultAtPressure();
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.UpdateProperties - EXCEPTION: {1}", GetType().Name, e));
                // A failure at any point disposes the gauge. After that the caller has to create a
                // new instance.
                base.Dispose();
            }
        }

        /// <summary>
        /// Disable the Test Port Hold Pressure for DM32
        /// </summary>
        /// <returns>True on success</returns>
        public override bool DisableHold()
        {
            // Returns true without contacting the gauge, so callers treat disabling hold as
            // already done on this model.
            return true;
        }

        /// <summary>
        /// Enable At Pressure for DM32
        /// </summary>
        /// <returns>True on success</returns>
        public override bool EnableAtPressure()
        {
            // Returns true without contacting the gauge, unlike the other unsupported operations,
            // which return false.
            return true;
        }

        /// <summary>
        /// Enable Test Port Hold Pressure for DM32
        /// </summary>
        /// <returns>True on success</returns>
        public override bool EnableHold()
        {
            // From here on, unsupported operations return false so callers can tell the request
            // was declined.
            return false;
        }

        /// <summary>
        /// Get the status of the display lock on the DM32
        /// </summary>
        /// <returns>The status of the display lock.</returns>
        public override bool GetDisplayLock()
        {
            return false;
        }

        /// <summary>
        /// Set the status of the display lock for the DM32
        /// </summary>
        /// <param name="lockState">True to set display lock, False to disable Display Lock</param>
        /// <returns></returns>
        public override bool SetDisplayLock(bool lockState)
        {
            return false;
        }

        public override bool SetHoleFlowArea(double area)
        {
            return false;
        }

        /// <summary>
        /// Set the Static IP Mode for DM32.
        /// </summary>
        /// <param name="mode">The static IP mode to set.</param>
        /// <returns>True on success.</returns>
        public override bool SetIPMode(StaticIPMode mode)
        {
            return false;
        }

        /// <summary>
        /// Set Language for the DM32.
        /// </summary>
        /// <param name="language">The language to set.</param>
        /// <returns>True if Success</returns>
        public override bool SetLanguage(DM32Language language)
        {
            return false;
        }

        /// <summary>
        /// Set the current screen for the DM32.
        /// </summary>
        /// <param name="screen">0 for main screen, 1 for alternative screen.</param>
        /// <returns>True on success.</returns>
        public override bool SetScreen(DM32Screen screen)
        {
            return false;
        }

        /// <summary>
        /// Set Static Gateway for DM32.
        /// </summary>
        /// <param name="gateway">The IP address in 192.168.1.1 format.</param>
        /// <returns>True on success.</returns>
        public override bool SetStaticGateway(string gateway)
        {
            return false;
        }

        /// <summary>
        /// Set Static IP Address for DM32.
        /// </summary>
        /// <param name="ipAddress">The IP address in 192.168.1.1 format.</param>
        /// <returns>True on success.</returns>
        public override bool SetStaticIP(string ipAddress)
        {
            return false;
        }

        /// <summary>
        /// Set the subnet for Static IP Address on DM32.
        /// </summary>
        /// <param name="subnet">The subnet mask in 255.255.255.0 format.</param>
        /// <returns>True on success.</returns>
        public override bool SetStaticSubnet(string subnet)
        {
            return false;
        }

        public override bool ToggleAtPressure()
        {
            return false;
        }

        /// <summary>
        /// Toggle the Test Port Hold Pressure for DM32
        /// </summary>
        /// <returns>True on success</returns>
        public override bool ToggleHold()
        {
            return false;
        }

        /// <summary>
        /// Toggle the Audio for the DM32
        /// </summary>
        /// <returns>True on success</returns>
        public override bool ToggleSound()
        {
            return false;
        }

        public override string ToString()
        {
            return "DM32XGauge: " + SerialNumber + ", " + ConnectionDisplayName;
        }
    }
}
