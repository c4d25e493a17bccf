namespace SMARTONEB
{
    /// <summary>
    /// This is process-wide state with no locking, shared by every form that reads it.
    /// </summary>
    public static class ProgrammingStatus
    { 
        private static bool IsDone = false;
        private static bool HasStarted = false;
         
        /// <summary>
        /// The "dummy" argument becomes the done flag. Callers reset both flags themselves, because
        /// nothing here clears them.
        /// </summary>
        public static void SetProgrammingStatus(bool dummy){IsDone = dummy;}
        public static bool GetProgrammingStatus(){    return (IsDone);}
        public static void SetHasStarted(bool dummy) { HasStarted = dummy; }
        public static bool GetHasStarted() {    return (HasStarted);}
    }

    public static class IsToolTipActive
    {
        /// <summary>
        /// This defaults to false until Set is called.
        /// </summary>
        static bool value;
        public static void Set(bool here) { value = here; }
        public static bool Get()
        {
            if (value) { return true; }
            else { return false; }
        }
    }
}
