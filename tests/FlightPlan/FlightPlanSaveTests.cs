using System;
using System.Linq;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using DorreVia.Tests.Database;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.FlightPlanTab
{
    /// <summary>
    /// The flight-plan tab's save of an edited way-line (FlightPlanViewModel2.SaveWayline: DataProvider.UpdateWayLine); the
    /// stored plan is read back with the provider's client after a reopen (GetWayLineList turns stored actions back into
    /// missions with WayLineHelper, which reaches WPF types), then deleted.
    /// </summary>
    public class FlightPlanSaveTests : TempDatabase
    {
        [Fact]
        public async Task Edited_action_parameters_and_altitude_are_saved_into_the_same_plan()
        {
            var wayLine = new WayLine { Name = "edit me" };
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 30 });
            var goTo = new MissionEx { ActionType = FlightActionType.GoTo, Latitude = 30.001, Longitude = 114.002, Altitude = 40 };
            wayLine.SubItems.Add(goTo);
            var wait = new MissionEx { ActionType = FlightActionType.Wait };
            wayLine.SubItems.Add(wait);
            Assert.True(await SystemEnvir.DataProvider.AddWayLine(null, wayLine));

            // edited in the tab (the parameter view of the wait action, the altitude of the way-point), then saved
            ((WaitAction)wait.Action).Seconds = 12;
            goTo.Altitude = 55;
            goTo.Param2 = 1;   // the way-point's flight mode
            wayLine.Name = "edited";
            Assert.True(await SystemEnvir.DataProvider.UpdateWayLine(null, wayLine));

            SystemEnvir.DataProvider.Rebuild();
            var client = Client();
            var plan = Assert.Single(await client.GetFlightPlansAsync(1, 10, filterNameChars: "edi"));
            Assert.Equal("edited", plan.Name);
            var actions = plan.FlightActions.ToList();
            Assert.Equal(new[] { "TakeOff", "GoTo", "Wait" }, actions.Select(a => a.Type.ToString()));
            var goToBack = Assert.IsType<GoToFlightAction>(actions[1]);
            Assert.Equal((30.001, 114.002, 55f, 1f), (goToBack.Latitude, goToBack.Longitude, goToBack.Altitude, goToBack.Param2));
            Assert.Equal(12f, Assert.IsType<WaitFlightAction>(actions[2]).Seconds);

            // deleted as the way-line list deletes it
            await SystemEnvir.DataProvider.DeleteWayLine(null, new WayLine(plan) { Name = plan.Name, EFEntity = plan });
            SystemEnvir.DataProvider.Rebuild();
            Assert.Empty(await SystemEnvir.DataProvider.GetWayLineList(null, 0, 10));
        }

        [Fact]
        public async Task Way_line_renamed_in_the_list_is_stored_under_its_new_name()
        {
            var wayLine = new WayLine { Name = "way-line 1" };
            Assert.True(await SystemEnvir.DataProvider.AddWayLine(null, wayLine));

            // the tab's view model with the way-line selected in its list, whose item's RenameTextBlock submits the new name
            var vm = FlightPlanCommandTests.ViewModel(wayLine);
            vm.RenameWayLineCommand.Execute(new NewNameChangedEventArgs("way-line 1", "river bank"));
            WaitFor(() => !wayLine.IsModified, "way-line saved");

            var client = Client();
            Assert.Equal("river bank", Assert.Single(await client.GetFlightPlansAsync(1, 10)).Name);
        }
    }
}
