/*
 * Defines a listener contract and a dispatcher that adds or removes listeners and triggers events
 * by name, with the same name, sender and argument triple that OnEvent receives.
 */
namespace NEventSystem
{
    public interface ffIEventDispatcher
    {
        void AddEventListener(ffIEventListener event_listener);
        void DelEventListener(ffIEventListener event_listener);
        void TriggerEventListener(string event_name, object event_sender, object event_args);
    }

    public interface ffIEventListener
    {
        string ListenerName();
        void OnEvent(string event_name, object event_sender, object event_args);
    }
}
