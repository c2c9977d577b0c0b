using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.Parameters
{
    /// <summary>
    /// The parameter view models (FullParamsViewModel, CopterPIDSettingViewModel) are WPF (their base holds a TextBox, the full
    /// list a CollectionView, compare/save go through file dialogs); these tests run the classes under them as the view models join them.
    /// </summary>
    public class ParameterTests
    {
        [Fact]
        public async Task Full_parameter_list_is_read_from_the_drone_and_described_by_the_shipped_metadata()
        {
            var metaData = new ParameterMetaDataSource();
            metaData.InitData();
            using (var drone = new Drone(0))
            {
                var copter = new EHCopter(new UdpConnection("127.0.0.1", drone.Port));
                await copter.ConnectAsync();
                try
                {
                    var end = DateTime.Now.AddSeconds(10);
                    while (copter.HeartbeatCount == 0 && DateTime.Now < end) await Task.Delay(50);
                    var list = new List<FullParamModel>();
                    await copter.GetParamListAsync((id, value) =>
                    {
                        var full = new FullParamModel { Name = id, Value = value.GetValueOrDefault(0), OldValue = value.GetValueOrDefault(0) };
                        if (metaData.TryGetValue(full.Name, out ParameterMetaDataSource.Item item)) full.Intro = item;
                        list.Add(full);
                    });
                    Assert.Equal(11, list.Count);
                    var rtlAlt = list.Single(p => p.Name == "RTL_ALT");
                    Assert.Equal(1500f, rtlAlt.Value);
                    Assert.Equal("RTL Altitude", rtlAlt.Intro.DisplayName);
                    Assert.Equal("0 8000", rtlAlt.Intro.Range);
                    Assert.Null(list.Single(p => p.Name == "SYSID_MYGCS").Intro);
                    Assert.Null(metaData["FS_GCS_ENABLE"].Range);
                    Assert.StartsWith("0:Disabled", metaData["FS_GCS_ENABLE"].Values);
                }
                finally
                {
                    await copter.DisconnectAsync();
                }
            }
        }

        [Fact]
        public async Task PID_parameters_are_named_for_the_flight_controller_read_and_written_by_name()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 100))
            {
                await copter.ConnectAsync();
                await copter.SetParamAsync("ATC_RAT_PIT_P", 0.135f);
                PIDParamsBase pid = new NewPIDParams();
                Assert.Same(((NewPIDParams)pid).ATC_RAT_PIT_P, pid.AllParams.Single(p => p.Name == "ATC_RAT_PIT_P"));
                Assert.Equal(pid.AllParams.Count(), pid.AllParams.Select(p => p.Name).Distinct().Count());
                Assert.Contains(new OldPIDParams().AllParams, p => p.Name == "RATE_RLL_P");

                foreach (var item in pid.AllParams) item.Value = await copter.GetParamAsync(item.Name);
                Assert.Equal(0.135f, ((NewPIDParams)pid).ATC_RAT_PIT_P.Value);
                var changed = ((NewPIDParams)pid).ATC_RAT_PIT_P;
                changed.Value = 0.2f;
                await copter.SetParamAsync(changed.Name, changed.Value);
                Assert.Equal(0.2f, await copter.GetParamAsync("ATC_RAT_PIT_P"));
            }
        }
    }
}
