/*
 * Tracks and sets the modifier-key state of the device keyboard and turns it into a single
 * keyboard mode. The singleton's constructor starts a background thread that polls the Blue,
 * Orange, Shift, Alt and Ctrl key states every 250 ms, maps them to a WAPKeyboardMode and raises
 * KeyboardModeChanged when the mode differs. SetKeyboardToNumericMode and SetKeyboardToAlphaMode
 * drive the keys into chosen states by injecting key presses, then store the matching mode. All
 * reads and writes of the cached state, and every event raise, happen under m_syncObj.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using PsionTeklogix.Keyboard;
using PsionTeklogix.SystemPTX;
using Util;

namespace PSION
{

    /// <summary>
    /// Int-backed mode list; Unknown is both the starting value and the value set when polling
    /// throws or the key combination matches no known layout.
    /// </summary>
    public enum WAPKeyboardMode
        : int
    {
        Numeric = 0,
        AlphaUpperCase = 1,
        AlphaLowerCase = 2,
        Symbols = 3,
        Function = 4,
        AlphaNumeric = 5,
        Unknown = 6
    }

    /// <summary>
    /// One instance per process, built when Instance is first read; building it reads the keyboard
    /// type and starts the polling thread.
    /// </summary>
    public sealed class WAPDevice
    {

        // Singleton Data

        private static readonly WAPDevice m_instance = new WAPDevice();

        // Data

        private readonly Log m_log;

        /// <summary>
        /// Guards m_blueKeyState, m_orangeKeyState and m_keyboardMode and serialises key injection
        /// against polling, so a setter's presses are not read midway by the poller.
        /// </summary>
        private readonly object m_syncObj;

        /// <summary>
        /// Fixed at construction; picks which mapping both the setters and the poller use.
        /// </summary>
        private readonly bool m_hasAlphaNumericKeyboard;

        /// <summary>
        /// Only Blue and Orange are cached; Shift, Alt and Ctrl are read into locals each poll and
        /// then dropped.
        /// </summary>
        private KeyState m_blueKeyState, m_orangeKeyState;

        private WAPKeyboardMode m_keyboardMode;

        // Event

        public event EventHandler KeyboardModeChanged;

        // The constructor

        private WAPDevice()
        {
            m_log = LogManager.GetLogger(this.GetType());
            m_syncObj = new Object();
            // True only when the trimmed keyboard type string begins with "52"; any other type
            // uses the numeric-keyboard mapping.
            m_hasAlphaNumericKeyboard = Keyboard.GetKeyboardType().Trim().StartsWith("52");
            m_blueKeyState = KeyState.Inactive;
            m_orangeKeyState = KeyState.Inactive;
            m_keyboardMode = WAPKeyboardMode.Unknown;

            // The system information list is only logged, key by key; an empty or null list is
            // logged as an error and construction carries on.
            NameValueCollection sysInfoList = SystemInformation.SystemInformationList;

            if (sysInfoList == null
                || sysInfoList.Count == 0)
            {
                m_log.Error("cstor()", "Failed to get system information list!");
            }
            else
            {
                foreach (String sysInfoKey in sysInfoList.AllKeys)
                {
                    m_log.Info("cstor()", String.Format("SysInfo: {0}={1}", sysInfoKey, sysInfoList[sysInfoKey]));
                }
            }

            m_log.Info("cstor()", String.Format("HasAlphaNumericKeyboard: {0}", m_hasAlphaNumericKeyboard));

            // Setup the Keyboard Thread - Thread
            Thread keyboardThread = new Thread(KeyboardThread);
            // A background thread does not keep the process alive at exit.
            keyboardThread.IsBackground = true;
            keyboardThread.Name = "WAPDevice.KeyboardThread";
            keyboardThread.Start();
        }

        // Singleton Methods

        public static WAPDevice Instance
        {
            // Returns the instance built by the static field initialiser, so the polling thread
            // starts at most once.
            get { return m_instance; }
        }

        // Properties

        public String BlueKeyState
        {
            get
            {
                // Returns the state the poller saw last, up to 250 ms old, as the enum name text.
                lock (m_syncObj)
                {
                    return m_blueKeyState.ToString();
                }
            }
        }

        public String OrangeKeyState
        {
            get
            {
                lock (m_syncObj)
                {
                    return m_orangeKeyState.ToString();
                }
            }
        }

        /// <summary>
        /// Reflects the last poll or the last successful setter call, whichever came later.
        /// </summary>
        public WAPKeyboardMode KeyboardMode
        {
            get
            {
                lock (m_syncObj)
                {
                    return m_keyboardMode;
                }
            }
        }

        public Boolean HasAlphaNumericKeyboard
        {
            get { return m_hasAlphaNumericKeyboard; }
        }

        // Methods

        public Boolean SetKeyboardToNumericMode()
        {
            // Both branches drive all five modifier keys to Inactive, which the poller reads as
            // AlphaNumeric on an alphanumeric keyboard and Numeric otherwise, so the next poll
            // agrees with the mode set here.
            lock (m_syncObj)
            {
                if (m_hasAlphaNumericKeyboard)
                {
                    // Returns early without touching the keys when the cached mode already
                    // matches.
                    if (m_keyboardMode == WAPKeyboardMode.AlphaNumeric)
                    {
                        return true;
                    }
                    // The && chain stops at the first key that fails; keys set before it stay
                    // changed, the cached mode is left as it was and false is returned, so the
                    // next poll records whatever mode the keys are really in.
                    if (SetKeyModifierCycleAndKeyState(Key.Blue, ModifierKeyCycle.BlueCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Orange, ModifierKeyCycle.OrangeCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Shift, ModifierKeyCycle.ShiftCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Alt, ModifierKeyCycle.AltCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Ctrl, ModifierKeyCycle.CtrlCapsNumeric, KeyState.Inactive))
                    {
                        // Raised inside the lock, so handlers run with m_syncObj held on the
                        // calling thread.
                        m_keyboardMode = WAPKeyboardMode.AlphaNumeric;
                        RaiseKeyboardModeChangedEvent();
                        return true;
                    }
                }
                else
                {
                    if (m_keyboardMode == WAPKeyboardMode.Numeric)
                    {
                        return true;
                    }
                    // Orange and Shift use different cycles here than on the alphanumeric
                    // keyboard; the target state for every key is still Inactive.
                    if (SetKeyModifierCycleAndKeyState(Key.Blue, ModifierKeyCycle.BlueCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Orange, ModifierKeyCycle.OrangeNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Shift, ModifierKeyCycle.ShiftNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Alt, ModifierKeyCycle.AltCapsNumeric, KeyState.Inactive)
                        && SetKeyModifierCycleAndKeyState(Key.Ctrl, ModifierKeyCycle.CtrlCapsNumeric, KeyState.Inactive))
                    {
                        m_keyboardMode = WAPKeyboardMode.Numeric;
                        RaiseKeyboardModeChangedEvent();
                        return true;
                    }
                }
                return false;
            }
        }

        public Boolean SetKeyboardToAlphaMode(Boolean upperCase)
        {
            // Monitor locks are re-entrant, so the call into SetKeyboardToNumericMode below takes
            // the same lock again without blocking.
            lock (m_syncObj)
            {
                if (m_hasAlphaNumericKeyboard)
                {
                    // An alphanumeric keyboard has no separate alpha mode, so the upperCase
                    // argument is ignored and the keyboard goes to AlphaNumeric.
                    return SetKeyboardToNumericMode();
                }
                WAPKeyboardMode desiredKeyboardMode = upperCase ? WAPKeyboardMode.AlphaUpperCase : WAPKeyboardMode.AlphaLowerCase;
                if (m_keyboardMode == desiredKeyboardMode)
                {
                    return true;
                }
                // Orange Lock with Shift Inactive is what the poller maps to AlphaLowerCase, and
                // Orange Lock with Shift Lock to AlphaUpperCase, so the stored mode matches the
                // next poll; e.g. upperCase true gives Shift Lock and AlphaUpperCase.
                if (SetKeyModifierCycleAndKeyState(Key.Blue, ModifierKeyCycle.BlueCapsNumeric, KeyState.Inactive)
                    && SetKeyModifierCycleAndKeyState(Key.Orange, ModifierKeyCycle.OrangeNumeric, KeyState.Lock)
                    && SetKeyModifierCycleAndKeyState(Key.Shift, ModifierKeyCycle.ShiftNumeric, upperCase ? KeyState.Lock : KeyState.Inactive)
                    && SetKeyModifierCycleAndKeyState(Key.Alt, ModifierKeyCycle.AltCapsNumeric, KeyState.Inactive)
                    && SetKeyModifierCycleAndKeyState(Key.Ctrl, ModifierKeyCycle.CtrlCapsNumeric, KeyState.Inactive))
                {
                    m_keyboardMode = desiredKeyboardMode;
                    RaiseKeyboardModeChangedEvent();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when the wanted state is reached within the tries; false when it is not, or
        /// when an exception is thrown.
        /// </summary>
        private Boolean SetKeyModifierCycleAndKeyState(Key key, ModifierKeyCycle modifierKeyCycle, KeyState keyState)
        {
            // Counts injected presses; the loop condition stops it after at most 10 presses, as
            // counter++ < 10 holds for counter 0 through 9 only.
            Int32 counter = 0;
            try
            {
                Function function;
                switch (key)
                {
                    case Key.Blue:
                        function = Function.Blue;
                        break;
                    case Key.Orange:
                        function = Function.Orange;
                        break;
                    case Key.Shift:
                        function = Function.Shift;
                        break;
                    case Key.Alt:
                        function = Function.Alt;
                        break;
                    case Key.Ctrl:
                        function = Function.Ctrl;
                        break;
                    default:
                        throw new ArgumentException("Key not mapped to function", "key");
                }
                // The cycle is set first so the injected presses step through the states of that
                // cycle.
                Keyboard.SetModifierKeyCycle(key, modifierKeyCycle);
                // Injects a release with no function before any press of the key itself.
                Keyboard.InjectKeyboardCommand(Function.None, 0, CommandFlags.Release);
                // The state is checked before each press, so a key already in the wanted state
                // gets no press and the counter is never stepped.
                while (Keyboard.GetModifierKeyState(key) != keyState
                       && counter++ < 10)
                {
                    Keyboard.InjectKeyboardCommand(function, 0, CommandFlags.Release);
                }
                // Read again after the loop, since the tenth press may have reached the state or
                // the count may have run out.
                return Keyboard.GetModifierKeyState(key) == keyState;
            }
            catch (Exception e)
            {
                m_log.Error("SetKeyModifierCycleAndKeyState", "Failed to set modifier key cycle and state", e);
            }
            // Reached only after an exception, including the ArgumentException for a key outside
            // the five mapped ones.
            return false;
        }

        private void KeyboardThread()
        {
            Int32 timerProcErrorCounter = 0;
            // Runs until 100 failures in a row; each pass takes one snapshot of all five keys
            // under the lock.
            while (true)
            {
                try
                {
                    WAPKeyboardMode keyboardMode;
                    KeyState blueKeyState, orangeKeyState, shiftKeyState, altKeyState, ctrlKeyState;
                    lock (m_syncObj)
                    {
                        blueKeyState = Keyboard.GetModifierKeyState(Key.Blue);
                        orangeKeyState = Keyboard.GetModifierKeyState(Key.Orange);
                        shiftKeyState = Keyboard.GetModifierKeyState(Key.Shift);
                        altKeyState = Keyboard.GetModifierKeyState(Key.Alt);
                        ctrlKeyState = Keyboard.GetModifierKeyState(Key.Ctrl);
                        // Both keyboard types share the shape Blue, Alt and Ctrl Inactive, then
                        // Orange decides; they differ only in what Orange Lock or CapsLock means.
                        if (m_hasAlphaNumericKeyboard)
                        {
                            if (blueKeyState == KeyState.Inactive
                                && altKeyState == KeyState.Inactive
                                && ctrlKeyState == KeyState.Inactive)
                            {
                                // On the alphanumeric keyboard Orange Lock or CapsLock is Symbols
                                // whatever Shift is, and an Orange state outside these three is
                                // Unknown.
                                switch (orangeKeyState)
                                {
                                    case KeyState.Inactive:
                                        if (shiftKeyState == KeyState.Inactive)
                                        {
                                            keyboardMode = WAPKeyboardMode.AlphaNumeric;
                                        }
                                        else
                                        {
                                            keyboardMode = WAPKeyboardMode.Symbols;
                                        }
                                        break;
                                    case KeyState.Lock:
                                    case KeyState.CapsLock:
                                        keyboardMode = WAPKeyboardMode.Symbols;
                                        break;
                                    default:
                                        keyboardMode = WAPKeyboardMode.Unknown;
                                        break;
                                }
                            }
                            else if (blueKeyState != KeyState.Inactive)
                            {
                                // Any Blue state other than Inactive gives Function, whatever the
                                // other four keys are.
                                keyboardMode = WAPKeyboardMode.Function;
                                // If Lock
                                // Set it back to cycle after pressed
                                if (blueKeyState == KeyState.Lock)
                                {
                                    Keyboard.SetModifierKeyCycle(Key.Blue, ModifierKeyCycle.BlueCapsNumeric);
                                }
                            }
                            else
                            {
                                // Blue Inactive but Alt or Ctrl active matches no mode.
                                keyboardMode = WAPKeyboardMode.Unknown;
                            }
                        }
                        else
                        {
                            if (blueKeyState == KeyState.Inactive
                                && altKeyState == KeyState.Inactive
                                && ctrlKeyState == KeyState.Inactive)
                            {
                                switch (orangeKeyState)
                                {
                                    case KeyState.Inactive:
                                        if (shiftKeyState == KeyState.Inactive)
                                        {
                                            keyboardMode = WAPKeyboardMode.Numeric;
                                        }
                                        else
                                        {
                                            keyboardMode = WAPKeyboardMode.Symbols;
                                        }
                                        break;
                                    case KeyState.Lock:
                                    case KeyState.CapsLock:
                                        // Shift decides the case here: Inactive gives
                                        // AlphaLowerCase, any other Shift state gives
                                        // AlphaUpperCase.
                                        if (shiftKeyState == KeyState.Inactive)
                                        {
                                            keyboardMode = WAPKeyboardMode.AlphaLowerCase;
                                        }
                                        else
                                        {
                                            keyboardMode = WAPKeyboardMode.AlphaUpperCase;
                                        }
                                        break;
                                    default:
                                        keyboardMode = WAPKeyboardMode.Unknown;
                                        break;
                                }
                            }
                            else if (blueKeyState != KeyState.Inactive)
                            {
                                keyboardMode = WAPKeyboardMode.Function;
                                // If Lock
                                // Set it back to cycle after pressed
                                if (blueKeyState == KeyState.Lock)
                                {
                                    Keyboard.SetModifierKeyCycle(Key.Blue, ModifierKeyCycle.BlueCapsNumeric);
                                }
                            }
                            else
                            {
                                keyboardMode = WAPKeyboardMode.Unknown;
                            }
                        }
                        // The cached key states are stored every pass, while the event fires only
                        // when the derived mode differs from the last one.
                        m_blueKeyState = blueKeyState;
                        m_orangeKeyState = orangeKeyState;
                        if (keyboardMode != m_keyboardMode)
                        {
                            m_keyboardMode = keyboardMode;
                            RaiseKeyboardModeChangedEvent();
                        }
                    }
                    // Only failures in a row count, since every good pass sets the counter back to
                    // zero.
                    timerProcErrorCounter = 0;
                    // Sleeps outside the lock so setters can run between polls.
                    Thread.Sleep(250);
                }
                catch (Exception e)
                {
                    // A failing pass sets the mode to Unknown even if the keys did not change.
                    timerProcErrorCounter++;
                    // Set under the lock, and told to listeners like any other change.
                    lock (m_syncObj)
                    {
                        if (m_keyboardMode != WAPKeyboardMode.Unknown)
                        {
                            m_keyboardMode = WAPKeyboardMode.Unknown;
                            RaiseKeyboardModeChangedEvent();
                        }
                    }
                    // With the counter reset on success, the first 99 failures in a row are logged
                    // and retried after 2 s each; the 100th ends the loop.
                    if (timerProcErrorCounter < 100)
                    {
                        m_log.Error("KeyboardThread", String.Format("Failed to check keyboard mode, m_timerProcErrorCounter={0}",
                                                                    timerProcErrorCounter), e);
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        // After the break the thread ends, nothing polls the keys again and the
                        // mode stays Unknown until a setter changes it.
                        m_log.Catastrophic("KeyboardThread", "Failed to check keyboard mode, aborting!", e);
                        break;
                    }
                }
            }
        }

        private void RaiseKeyboardModeChangedEvent()
        {
            try
            {
                // Handlers run on whichever thread changed the mode, the polling thread or a
                // setter's caller, and an exception from any handler is logged here rather than
                // passed on.
                if (KeyboardModeChanged != null)
                {
                    KeyboardModeChanged(this, EventArgs.Empty);
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, so the mode change has already been stored and a
                // failed handler does not undo it.
                m_log.Error("RaiseKeyboardModeChangedEvent", "Failed to raise KeyboardModeChanged event", e);
            }
        }

    }

}
