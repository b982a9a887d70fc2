// Stand-in for the suite's event maintenance (Welririx.Core.WelririxEvent, Welririx.Core.EventHandler): the events a
// business object raises (by product family, business object and name) and the handlers (condition formulas) attached
// to them, as business objects on the stand-in base with seed rows. Evaluating a handler's Expression is
// ServerApplication.InvokeSpecificEvent's job.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.Core
{
    public class WelririxEvent : Component, IWelririxEvent
    {
        public int WelririxEventKey { get; set; }
        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        protected override string[] IDProperties { get { return new[] { "ProductFamilyName", "BusinessObjectName", "Name" }; } }

        // Its handlers (EventHandler.WelririxEvent holds this event's key).
        public EventHandlerCollection AssociatedEvents { get { return Children<EventHandlerCollection>("WelririxEvent"); } }
        IComponentCollection IWelririxEvent.AssociatedEvents { get { return AssociatedEvents; } }

        // The code names an event by family, object and name, not by key: Load finds it by that ID when no key is set.
        public override Result Load() { return WelririxEventKey > 1 ? LoadByKey() : LoadByID(); }
    }

    // A handler: a condition formula with a display name and an expression over the business object.
    public class EventHandler : Component, IEventHandler
    {
        protected override string KeyProperty { get { return "HandlerKey"; } }
        public int HandlerKey { get; set; }
        public string HandlerDisplayName { get; set; }
        public string Expression { get; set; }
        public WelririxEvent WelririxEvent { get { return Ref<WelririxEvent>("WelririxEvent"); } }
        protected override string[] IDProperties { get { return new[] { "HandlerDisplayName" }; } }
    }

    public class EventHandlerCollection : ComponentCollection<EventHandler>
    {
        public int WelririxEvent { set { SetFilter("WelririxEvent", value); } }
    }
}
