namespace ObtaLin
{
    /// <summary>
    /// The outcome of an XCeedPack operation: whether it succeeded, a text for the user and, for a
    /// count, the number found.
    /// </summary>
    public class StateObject
    {
        public StateObject(bool state, string stateText) : this(state, stateText, 0)
        {
        }

        public StateObject(bool state, string stateText, double count)
        {
            State = state;
            StateText = stateText;
            Count = count;
        }

        public bool State { get; private set; }
        public string StateText { get; private set; }
        public double Count { get; private set; }
    }
}
