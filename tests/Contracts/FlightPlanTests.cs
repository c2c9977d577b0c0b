using System.Collections.Generic;
using System.Linq;
using PrireRa.CommercialServices.Models;
using Xunit;

namespace DorreVia.Tests.Contracts
{
    public class FlightPlanTests
    {
        [Fact]
        public void StoredActionsComeBackAsTheirTypes()
        {
            var actions = new List<FlightActionBase>
            {
                new TakeOffFlightAction { Altitude = 30, Param1 = 2 },
                new WaitFlightAction { Seconds = 5 },
                new GoToFlightAction { Latitude = 31.23, Longitude = 121.47, Altitude = 60, Param1 = 8 },
            };
            var plan = new FlightPlan { FlightActionsStorage = FlightPlan.ConverterToStorage(actions) };

            var back = plan.FlightActions.ToList();

            Assert.Equal(3, back.Count);
            var takeOff = Assert.IsType<TakeOffFlightAction>(back[0]);
            Assert.Equal(30f, takeOff.Altitude);
            Assert.Equal(5f, Assert.IsType<WaitFlightAction>(back[1]).Seconds);
            var goTo = Assert.IsType<GoToFlightAction>(back[2]);
            Assert.Equal(FlightActionType.GoTo, goTo.Type);
            Assert.Equal(121.47, goTo.Longitude);
            Assert.Equal(8f, goTo.Param1);
        }
    }
}
