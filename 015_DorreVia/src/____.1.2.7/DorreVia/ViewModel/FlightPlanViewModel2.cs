using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.CommercialServices.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightPlanViewModel2 : MapAndCopterRefViewModelBase2
    {
        private async void ExecuteImportWaylineCommand()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog() { Filter = m4bpguG5abU260W8Ln.iAGT7PZUW(46548) };
            FlightPlan flightPlan;
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || !WayLineHelper.ImportWaylineFromFile(dialog.FileName, out flightPlan))
                return;

            flightPlan.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
            flightPlan.Id = 0;
            WayLine wayLine = new WayLine(flightPlan)
            {
                Name = flightPlan.Name
            };
            WayLineHelper.RefreshMissionsByEfEty(wayLine);

            try
            {
                if (await SystemEnvir.DataProvider.AddWayLine(SystemEnvir.UserName, wayLine))
                {
                    CollectionViewModel.Collection.Add(wayLine);
                    SelectedWayLine = wayLine;
                    wayLine.IsModified = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(108690)));
            }
        }

        private async void ExecuteAddWaylineDBCommand()
        {
            Helpers.LogHelper.MainLog.Debug(m4bpguG5abU260W8Ln.iAGT7PZUW(109106));
            if (IsAccessingDB)
                return;//正在操作数据库，不允许第二次操作

            if (InterruptIfWpCountOverMaxLimited(1))
                return;

            IsAccessingDB = true;
            _indexCode = CollectionViewModel.Collection.Count;
            WayLine wayLine = new WayLine()
            {
                Name = string.Format(m4bpguG5abU260W8Ln.iAGT7PZUW(108782)
                , App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(109146))
                , ++_indexCode)
            };

            double lat = this.MapView.Position.Lat;
            double lng = this.MapView.Position.Lng;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.GCJ02, GpsDataType.WGS84);
            wayLine.SubItems.Add(new MissionEx() { ActionType = FlightActionType.WarpWayPoint, Altitude = 50.0f, Latitude = lat, Longitude = lng, Name = App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(109184) + FlightActionType.WarpWayPoint.ToString()) });

            try
            {
                if (await SystemEnvir.DataProvider.AddWayLine(SystemEnvir.UserName, wayLine))
                {
                    CollectionViewModel.Collection.Add(wayLine);
                    SelectedWayLine = wayLine;
                    wayLine.IsModified = false;
                }
            }
            catch (Exception ex)
            {
                Helpers.LogHelper.MainLog.Error(ex);
                PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(108690)));
            }
            IsAccessingDB = false;
        }

        private async void ExecuteDeleteWaylineDBCommand()
        {
            LogHelper.MainLog.Debug(m4bpguG5abU260W8Ln.iAGT7PZUW(109210));
            if (IsAccessingDB)
                return;//正在操作数据库，不允许第二次操作

            IsAccessingDB = true;

            if (SelectedWayLine != null)
            {
                if (PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(109256)), App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(28732)), PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    for (int i = SelectedWayLines.Count - 1; i >= 0; --i)
                    {
                        WayLine wl = SelectedWayLines[i] as WayLine;
                        if (SelectedWayLine == wl)
                            SelectedWayLine = null;
                        try
                        {
                            wl.IsModified = false;
                            if (await SystemEnvir.DataProvider.DeleteWayLine(SystemEnvir.UserName, wl))
                            {
                                CollectionViewModel.Collection.Remove(wl);
                                foreach (IMissionOnMap mission in wl.SubItems)
                                {
                                    MissionEx m = mission as MissionEx;
                                    if (m != null)
                                        m.Dispose();
                                }
                                wl.IsModified = false;
                                wl.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            if (CheckIfOccupiedOfDB(ex))
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(109284)));
                            }
                            else
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(108690)));
                            }

                            LogHelper.MainLog.Error(ex);
                            break;
                        }
                    }
                }
            }
            else
                PrireRaMessageBox.Show(App.LangMgr.GetResource(m4bpguG5abU260W8Ln.iAGT7PZUW(44902)));
            IsAccessingDB = false;
        }
    }
}
