/*
 * Runs a panoramic capture for a copter. Executing it on a new-FCS EHCopter moves the first
 * panorama mission item to the copter's current position and shows the items on the map. It then
 * fills the current wayline with those items and sends a copied wayline to be written, asking for
 * a hover before writing and automatic execution after it. The write result comes back through
 * OnWritedWayLineDone. On success, copter mode and property events update PictureIndex, and
 * leaving AUTO triggers ClearAndReset, which removes those subscriptions and the map elements
 * again.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
	public class PanoramicSimpleActionModel : SimpleWaypointActionViewModelBase
	{
		/// <summary>
		/// Progress counter for the UI, kept between 0 and PictureTotal by Copter_PropertyChanged.
		/// PanoramicAction_PropertyChanged also writes it.
		/// </summary>
		private int _PictureIndex;

		/// <summary>
		/// Set to 25 in the constructor and again on each execute. It is the upper clamp for
		/// PictureIndex.
		/// </summary>
		private int _PictureTotal;

		/// <summary>
		/// Only its ProgressValue notifications are used here. The handler is attached in the
		/// constructor and detached in Dispose.
		/// </summary>
		private readonly PrireRa.IndustryToolDesktop.Actions.PanoramaAction _panoramicAction;

		/// <summary>
		/// Built once in the constructor. Execute rewrites the first item's coordinates before
		/// every write.
		/// </summary>
		private readonly PrireRa.IndustryToolDesktop.Models.PanoramaMissionExCollection _panoramaMissionExCollection;

		private System.Windows.Input.ICommand _ExecuteActionCommand;

		private System.Windows.Input.ICommand _CancleActionCommand;

		private System.Windows.Input.ICommand _EnterCommand;

		public int PictureIndex
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return _PictureIndex;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				base.Set<int>("PictureIndex", ref _PictureIndex, value, false);
			}
		}

		public int PictureTotal
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return _PictureTotal;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				base.Set<int>("PictureTotal", ref _PictureTotal, value, false);
			}
		}

		public PrireRa.IndustryToolDesktop.Models.PanoramaMissionExCollection PanoramaMissionExCollection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._panoramaMissionExCollection;
			}
		}

		public System.Windows.Input.ICommand ExecuteActionCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				System.Windows.Input.ICommand result;
				// Created on first access and cached, so the view always binds to the same command
				// instance.
				if ((result = _ExecuteActionCommand) == null)
				{
					result = (_ExecuteActionCommand = new RelayCommand(delegate
					{
						PrireRa.Copters.EHCopter eHCopter;
						if ((eHCopter = (base.CopterModel.Copter as PrireRa.Copters.EHCopter)) != null)
						{
							// Disabled up front. A failed write, ClearAndReset or panoramic
							// progress reaching PictureTotal enables it again.
							base.IsExecuteButtonEnabled = false;
							if (eHCopter.IsNewFCS)
							{
								this.PictureTotal = 25;
								this.PictureIndex = 0;
								if (this.PanoramaMissionExCollection.Count > 0)
								{
									PrireRa.IndustryToolDesktop.Models.MissionEx missionEx = this.PanoramaMissionExCollection[0];
									// Anchors the first item at the copter's live latitude,
									// longitude and altitude before the items are drawn and
									// written.
									missionEx.Latitude = eHCopter.Latitude;
									missionEx.Longitude = eHCopter.Longitude;
									missionEx.Altitude = eHCopter.Altitude;
									this.PanoramaMissionExCollection.AddAttachElementsToMap(base.CopterModel.CopterMapContext.MapView, false);
									// Cleared before the loop so CurrentWayLine ends up holding
									// exactly the collection's items, in collection order.
									base.CurrentWayLine.SubItems.Clear();
									using (System.Collections.Generic.IEnumerator<PrireRa.IndustryToolDesktop.Models.MissionEx> enumerator = this.PanoramaMissionExCollection.GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											PrireRa.IndustryToolDesktop.Models.MissionEx current = enumerator.Current;
											base.CurrentWayLine.SubItems.Add(current);
										}
									}
									// The message carries a separate WayLine filled with
									// CopyMissionEx results, not CurrentWayLine or its items.
									PrireRa.IndustryToolDesktop.Models.WayLine newWayLine = new PrireRa.IndustryToolDesktop.Models.WayLine();
									foreach (PrireRa.IndustryToolDesktop.Models.MissionEx item in base.CurrentWayLine.SubItems)
									{
										PrireRa.IndustryToolDesktop.Models.MissionEx item2 = base.CopyMissionEx(item);
										newWayLine.SubItems.Add(item2);
									}
									// Hover-first and auto-execute are requested here. The reply
									// arrives as a WritedWayLineDoneMvvmMsg handled in
									// OnWritedWayLineDone.
									base.MessengerInstance.Send<TryWritingWayLineFromSimpleActionMvvmMsg>(new TryWritingWayLineFromSimpleActionMvvmMsg
									{
										Source = this,
										TargetCopterModel = base.CopterModel,
										Wayline = newWayLine,
										TryHoverBeforeWriting = true,
										IsDoneThenAutoExecute = true
									});
								}
							}
						}
					}, false));
				}
				return result;
			}
		}

		public System.Windows.Input.ICommand CancleActionCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				System.Windows.Input.ICommand result;
				if ((result = _CancleActionCommand) == null)
				{
					result = (_CancleActionCommand = new RelayCommand(async delegate
					{
						PrireRa.Copters.EHCopter eHCopter;
						if ((eHCopter = (base.CopterModel.Copter as PrireRa.Copters.EHCopter)) != null)
						{
							if (eHCopter.IsNewFCS)
							{
								// Only new-FCS copters are told to hover. The hover is awaited
								// before survey mode is cleared and the view model is reset.
								await eHCopter.HoverAsync();
							}
							base.CopterModel.IsInSurveyMode = false;
							this.ClearAndReset();
						}
					}, false));
				}
				return result;
			}
		}

		public System.Windows.Input.ICommand EnterCommand
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				System.Windows.Input.ICommand result;
				if ((result = _EnterCommand) == null)
				{
					result = (_EnterCommand = new RelayCommand<UIElement>(delegate(UIElement e)
					{
						// Only writes a debug log entry.
						PrireRa.IndustryToolDesktop.Helpers.LogHelper.MainLog.Debug("mouse enter");
					}, false));
				}
				return result;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PanoramicSimpleActionModel()
		{
			this._PictureTotal = 25;
			// A PointLatLng.Empty start point is passed. Execute later overwrites the first item's
			// position with the copter's.
			this._panoramaMissionExCollection = new PrireRa.IndustryToolDesktop.Models.PanoramaMissionExCollection(45f, -60f, -25f, 0f, GMap.NET.PointLatLng.Empty);
			this._panoramicAction = new PrireRa.IndustryToolDesktop.Actions.PanoramaAction();
			this._panoramicAction.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.PanoramicAction_PropertyChanged);
			// Lets write results reach this instance. Dispose undoes this with Unregister.
			base.MessengerInstance.Register<WritedWayLineDoneMvvmMsg>(this, new System.Action<WritedWayLineDoneMvvmMsg>(this.OnWritedWayLineDone));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			base.Dispose();
			// Delegate removal matches on target and method, so a new delegate instance still
			// detaches the handler added in the constructor.
			this._panoramicAction.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.PanoramicAction_PropertyChanged);
			base.MessengerInstance.Unregister(this);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ClearAndReset()
		{
			// Guards against a missing copter model, which can happen when a reset is requested
			// before any copter is attached.
			if (base.CopterModel != null)
			{
				PrireRa.Copters.EHCopter eHCopter;
				if ((eHCopter = (base.CopterModel.Copter as PrireRa.Copters.EHCopter)) != null)
				{
					if (eHCopter.IsNewFCS)
					{
						PrireRa.IndustryToolDesktop.Models.CopterMapContext copterMapContext = base.CopterModel.CopterMapContext;
						if (copterMapContext != null)
						{
							PrireRa.IndustryToolDesktop.Views.MyGMapControl mapView = copterMapContext.MapView;
							if (mapView != null)
							{
								// Map elements are removed only when both the map context and the
								// map view exist.
								this.PanoramaMissionExCollection.RemoveAttachElementsFromMap(mapView, false);
							}
						}
					}
					base.IsExecuteButtonEnabled = true;
					// These handlers were added only after a successful write. Removing a handler
					// that was never added has no effect, so a reset at any time is harmless.
					eHCopter.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Copter_PropertyChanged);
					eHCopter.ModeChanged -= new System.EventHandler<PrireRa.Copters.ValueChangedEventArgs<PrireRa.Copters.FlightMode>>(this.Copter_ModeChanged);
					this.PictureIndex = 0;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnLoadUI()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnUnloadUI()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Copter_ModeChanged(object sender, PrireRa.Copters.ValueChangedEventArgs<PrireRa.Copters.FlightMode> e)
		{
			// Leaving AUTO, whether the mission finished or was interrupted, ends the survey and
			// resets this view model.
			if (e.OldValue == PrireRa.Copters.FlightMode.AUTO)
			{
				this.CopterModel.IsInSurveyMode = false;
				this.ClearAndReset();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Copter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentMissionSeq")
			{
				PrireRa.Copters.EHCopter eHCopter;
				if ((eHCopter = (sender as PrireRa.Copters.EHCopter)) != null)
				{
					// Maps the copter's mission sequence number to a picture count. Sequence 7
					// gives (7 - 1) / 2 = 3, and sequence 0 gives 0 because integer division
					// truncates toward zero. Only sequences at or below -2 reach the negative
					// branch.
					int num = (eHCopter.CurrentMissionSeq - 1) / 2;
					if (num < 0)
					{
						this.PictureIndex = 0;
						return;
					}
					// Example: sequence 53 gives 26, which is more than 25, so PictureIndex is
					// held at PictureTotal.
					if (num > this.PictureTotal)
					{
						this.PictureIndex = this.PictureTotal;
						return;
					}
					this.PictureIndex = num;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PanoramicAction_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ProgressValue")
			{
				// Mirrors the action's progress directly. Reaching PictureTotal makes the execute
				// button usable again.
				this.PictureIndex = this._panoramicAction.ProgressValue;
				if (this._panoramicAction.ProgressValue >= this.PictureTotal)
				{
					base.IsExecuteButtonEnabled = true;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnWritedWayLineDone(WritedWayLineDoneMvvmMsg e)
		{
			// The messenger delivers this message to every registered recipient, so only replies
			// to this instance's own request for the same copter model are handled.
			if (e.RequestSender == this && e.SrcCopterModel == base.CopterModel)
			{
				if (e.IsSucceeded == WriteState.Succeed)
				{
					PrireRa.Copters.EHCopter eHCopter;
					if ((eHCopter = (e.SrcCopterModel.Copter as PrireRa.Copters.EHCopter)) != null && eHCopter.IsNewFCS)
					{
						// The preview elements come off the map once the wayline has been written
						// to the copter.
						this.PanoramaMissionExCollection.RemoveAttachElementsFromMap(e.SrcCopterModel.CopterMapContext.MapView, false);
						e.SrcCopterModel.IsInSurveyMode = true;
						((PrireRa.Copters.ICopterEvents)e.SrcCopterModel.Copter).ModeChanged += new System.EventHandler<PrireRa.Copters.ValueChangedEventArgs<PrireRa.Copters.FlightMode>>(this.Copter_ModeChanged);
						((System.ComponentModel.INotifyPropertyChanged)e.SrcCopterModel.Copter).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Copter_PropertyChanged);
						return;
					}
				}
				else
				{
					// Any state other than Succeed counts as a failure. It re-enables execution,
					// leaves survey mode and shows a localized message on the UI dispatcher.
					base.IsExecuteButtonEnabled = true;
					e.SrcCopterModel.IsInSurveyMode = false;
					GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.Invoke(delegate
					{
						PrireRa.IndustryToolDesktop.Views.PrireRaMessageBox.Show(App.LangMgr.GetResource("PanoramicMission_WriteWayline_Fail"), "", PrireRa.IndustryToolDesktop.Models.PrireraMessageBoxButton.Close, PrireRa.IndustryToolDesktop.Models.PrireraMessageBoxImage.Information, null, "", "", "");
					});
				}
			}
		}
	}
}
