// Stand-in for the platform API `Tizen.TV.Service.SAF`: the older spelling of the SAF event mediator; it is the
// same mediator as Tizen.TV.Service.Flux.SAF.EventMediator.
namespace Tizen.TV.Service.SAF
{
    public static class EventMediator
    {
        public static void On(string name, Tizen.TV.Service.Flux.SAF._EventHandler handler) => Tizen.TV.Service.Flux.SAF.EventMediator.On(name, handler);
        public static void Remove(string name, Tizen.TV.Service.Flux.SAF._EventHandler handler = null) => Tizen.TV.Service.Flux.SAF.EventMediator.Remove(name, handler);
        public static void Trigger(string name, object para = null) => Tizen.TV.Service.Flux.SAF.EventMediator.Trigger(name, para);
    }
}
