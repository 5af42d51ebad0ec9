namespace Interface {
    /// <summary>
    /// A plug-in of the chat bot: a class in a DLL of the plugins folder.
    /// </summary>
    public interface IPlugin {
        /// <summary>
        /// Command gets every incoming message, from unregistered and banned users too, before the
        /// bot handles it.
        /// </summary>
        string Name { get; }
        string Version { get; }
        string Author { get; }
        string Description { get; }
        /// <summary>
        /// Called with each message that the bot receives.
        /// </summary>
        void Command(IResult result, int uin, string text);
    }
}
