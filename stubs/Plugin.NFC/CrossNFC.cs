// Stand-in for Plugin.NFC: the NFC reader the app listens to (CrossNFC.Current), with only the
// members the app calls. The phone (stubs/Device) plays the reader through NfcDevice:
//   NfcDevice.Supported (bool, default true)  -> CrossNFC.IsSupported and INFC.IsAvailable
//   NfcDevice.Enabled   (bool, default true)  -> INFC.IsEnabled
//   NfcDevice.SetEnabled(bool on)             -> sets Enabled and raises OnNfcStatusChanged(on)
//   NfcDevice.ReadTag(byte[] identifier)      -> while listening (StartListening called, not yet
//       StopListening), raises OnMessageReceived with an ITagInfo whose Identifier is the bytes
//       and whose Records are empty; returns whether it was delivered.
//   NfcDevice.Reset()                         -> as in a new app process: no handlers, not listening.
// Handlers run on the caller's thread.
namespace Plugin.NFC
{
    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);
    public delegate void NdefMessagePublishedEventHandler(ITagInfo tagInfo);
    public delegate void NfcStatusChangedEventHandler(bool isEnabled);

    public static class CrossNFC
    {
        static readonly NFCImplementation current = new NFCImplementation();
        public static bool IsSupported => NfcDevice.Supported;
        public static INFC Current => current;
    }

    public interface INFC
    {
        bool IsAvailable { get; }
        bool IsEnabled { get; }
        void StartListening();
        void StopListening();
        event NdefMessageReceivedEventHandler OnMessageReceived;
        event NdefMessagePublishedEventHandler OnMessagePublished;
        event NfcStatusChangedEventHandler OnNfcStatusChanged;
    }

    public interface ITagInfo
    {
        byte[] Identifier { get; }
        NFCNdefRecord[] Records { get; }
    }

    public class NFCNdefRecord { }

    class TagInfo : ITagInfo
    {
        public byte[] Identifier { get; set; }
        public NFCNdefRecord[] Records { get; set; } = new NFCNdefRecord[0];
    }

    public class NFCImplementation : INFC
    {
        volatile bool listening;
        public bool IsAvailable => NfcDevice.Supported;
        public bool IsEnabled => NfcDevice.Enabled;
        public void StartListening() => listening = true;
        public void StopListening() => listening = false;
        public event NdefMessageReceivedEventHandler OnMessageReceived;
        // Raised only when a message is written to a tag, which the app never does.
        public event NdefMessagePublishedEventHandler OnMessagePublished { add { } remove { } }
        public event NfcStatusChangedEventHandler OnNfcStatusChanged;

        internal bool Deliver(byte[] identifier)
        {
            var handler = OnMessageReceived;
            if (!listening || !NfcDevice.Supported || !NfcDevice.Enabled || handler == null) return false;
            handler(new TagInfo { Identifier = identifier });
            return true;
        }

        internal void StatusChanged(bool on) => OnNfcStatusChanged?.Invoke(on);

        internal void Reset() { listening = false; OnMessageReceived = null; OnNfcStatusChanged = null; }
    }

    public static class NfcDevice
    {
        public static bool Supported { get; set; } = true;
        public static bool Enabled { get; set; } = true;
        public static bool ReadTag(byte[] identifier) => ((NFCImplementation)CrossNFC.Current).Deliver(identifier);
        public static void Reset() => ((NFCImplementation)CrossNFC.Current).Reset();
        public static void SetEnabled(bool on)
        {
            Enabled = on;
            ((NFCImplementation)CrossNFC.Current).StatusChanged(on);
        }
    }
}
