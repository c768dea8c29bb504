/*
 * Declares the shared types for working with a gauge: a list of connection states, a contract of
 * property getters and Get/Set methods that a gauge class must implement, and a value snapshot of
 * readings. The snapshot's IsValid check rejects only one fixed pattern of placeholder values.
 */
using System;
using System.Net.Sockets;

namespace IDMGaugeLib
{
    /// <summary>
    /// Members take implicit values from 0 in declared order, so a default or uninitialised
    /// GaugeConnectionState is Unknown, and reordering members changes any stored numeric values.
    /// </summary>
    public enum GaugeConnectionState
    {
        Unknown,
        Connected,
        Disconnected,
        Reconnecting,
        CannotReconnect,
        Connecting,
        NotConnected,
        Detaching,
        Attaching,
        Ready
    }

    public interface IDMGauge
    {
        string ConnectionName { get; }
        string FirmwareVersion { get; }
        int DM32FirmwareVersionNumeric { get; }
        bool IsConnected { get; }
        bool IsDM32X { get; }
        bool IsDM32WifiRevG { get; }
        bool IsSetPressureActive { get; }
        bool Reconnecting { get; }
        string SerialNumber { get; }
        int TcpClientPort { get; }
        int TimeAvgInterval { get; }
        DateTime CalibrationDate { get; }

        bool DisableAtPressure();

        void DoAutoZero();

        DateTime GetCalibrationDate();

        GaugeConnectionState GetGaugeConnectionState();

        GaugeProperties GetCurrentGaugeProperties();

        double GetCurrentPressureA();

        double GetCurrentPressureB();

        int GetDeviceIndex();

        string GetDisplayA();

        string GetDisplayB();

        bool GetDisplayLock();

        double GetFanSpeed();

        int GetRangeIndex();

        int GetPressureAUnits();

        int GetSensorIndex();

        string GetSerialNumber();

        double GetTargetPressure();

        int GetTimeAveraging();

        bool SetDeviceIndex(int deviceIndex);

        bool SetDisplayLock(bool lockState);

        bool SetTimeAveraging(int seconds);

        bool SetBaseline(bool enabled, double baselinePr);

        bool SetFanSpeed(double fanSpeed);

        bool SetChannelBUnits(int chBUnits);

        bool SetPressure(double pressure);

        bool SetChannelAUnits(int chAUnits);

        bool SetRangeIndex(int rangeIndex);

        bool SetScreen(int screenIndex);

        bool StopFan();

    }

    /// <summary>
    /// Being a struct, each GaugeProperties is copied on assignment and return, so changing a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct GaugeProperties
    {
        public string SerialNumber;
        public double ChAPa;
        public double ChBPa;
        public double FanSpeed;
        public int FanIndex;
        public int RangeIndex;
        public double FlowCFM;

        public bool IsValid
        {
            get
            {
                // Returns false only when every field holds its placeholder at once: SerialNumber
                // "Unknown" and all six numbers -1. If RangeIndex is 2 and the rest are
                // placeholders, it returns true. A default struct, with a null serial and zeros,
                // also counts as valid.
                return
                    !(
                        SerialNumber == "Unknown" &
                        ChAPa == -1 &
                        ChBPa == -1 &
                        FanSpeed == -1 &
                        FanIndex == -1 &
                        RangeIndex == -1 &
                        FlowCFM == -1
                    );
            }
        }
    }
}
