namespace NetCore
{
    /// <summary>
    /// Module numbers passed as the byte module argument.
    /// </summary>
    public static class NetCommand
    {
        /// <summary>
        /// The rune module (commands GiftDrawMsgId, and the rune robbery of UIWarStudioAgent).
        /// </summary>
        public const byte ENTITY_PROPERTY_EXTEND = 31;
    }
}
