namespace gandalf
{
    /// <summary>
    /// The state of one spin: the text as it is worked on, and the error that stops it.
    /// </summary>
    public class nmSpinResuls
    {
        public bool valid;
        public string text;
        public string error;
    }
}
