namespace VigilGarbenia
{
    /// <summary>
    /// A door reported by the VIGIL Garbenia Service, and what it maps to on the VIGIL server.
    /// </summary>
    public class Door
    {
        /// <summary>
        /// The names of a door's inputs, indexed from 0. Each one is a VIGIL External Alarm (DIO)
        /// input when the door is configured.
        /// </summary>
        public static readonly string[] InputNames = { "Access Granted", "Access Denied", "Door Forced Open", "Door Held Open" };

        public string Name;
        // One-based VIGIL camera; 0 means none.
        public int VigilCamera;
        // POS/ATM register; 0 means none.
        public int POSRegister;
        // The VIGIL DIO input of each entry of InputNames; 0 means none. An array, so that
        // XmlSerializer replaces it instead of appending to it.
        public int[] VigilExternalDIOInputs = new int[InputNames.Length];

        public int GetNumInputs()
        {
            return InputNames.Length;
        }

        /// <summary>
        /// Sets the DIO input of the door's input x, where x starts at 1.
        /// </summary>
        public void SetExternalVigilDIOInput(int x, int input)
        {
            VigilExternalDIOInputs[x - 1] = input;
        }
    }
}
