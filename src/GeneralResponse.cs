/*
 * Holds process-wide flags in static fields that any caller can set and read through paired
 * accessors, with no locking.
 */
namespace SMARTONEB
{
    public static class ProgrammingStatus
    { 
        /// <summary>
        /// Both flags start false and keep their value until a caller sets them again.
        /// </summary>
        private static bool IsDone = false;
        private static bool HasStarted = false;
         
        /// <summary>
        /// Callers reset both flags themselves, because nothing here clears them.
        /// </summary>
        public static void SetProgrammingStatus(bool isDone){IsDone = isDone;}
        public static bool GetProgrammingStatus(){    return (IsDone);}
        public static void SetHasStarted(bool hasStarted) { HasStarted = hasStarted; }
        public static bool GetHasStarted() {    return (HasStarted);}
    }

    public static class IsToolTipActive
    {
        /// <summary>
        /// Reads as false until Set is first called.
        /// </summary>
        static bool value;
        public static void Set(bool isActive) { value = isActive; }
        public static bool Get()
        {
            if (value) { return true; }
            else { return false; }
        }
    }
}
