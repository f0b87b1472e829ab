namespace AstorBase.Model
{
    /// <summary>
    /// Holds the updater's current session; setting a new one replaces the old.
    /// </summary>
    static class AppContextHolder
    {
        private static UpdaterSession _session = new UpdaterSession();

        public static UpdaterSession Session()
        {
            return _session;
        }

        public static void Session(UpdaterSession session)
        {
            _session = session;
        }
    }
}
