/*
 * Static holder for the shared MessageBus, which stays null until something assigns it, as
 * ServicesInitializer does.
 */
namespace MiteTix
{
    public static class Services
    {
        private static MessageBus m_messageBus;

        public static MessageBus messageBus
        {
            get { return m_messageBus; }
            set { m_messageBus = value; }
        }
    }
}
