/*
 * Runs a parameter check against the connected copter. DoWork first calls LoadPreCheckingParams,
 * which fills DesireToCheckSubItems from a per-type CSV under Config. It then reads each listed
 * parameter with a 3-second timeout, judges it with UpdateIfInvalidValue, collects failures in
 * FailedSubItems and updates Percent. The loaded list is reread only when the copter type changes;
 * failures, progress and the invalid flag are reset on every run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class ParamsCheckingItemModel : MainCheckingItemModelBase
    {
        private PrireRa.Copters.PrireRaCopterType? _preSelectedCopterType = null;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override async Task DoWork(CancellationTokenSource cts)
        {
            this.IsChecking = true;
            this.IsInitializating = true;
            await LoadPreCheckingParams(this.CopterEty.Copter.CopterType, cts); //先加载sub项

            for (int index = 0; index < base.DesireToCheckSubItems.Count; index++)
            {
                SubCheckingImteModel subItem = base.DesireToCheckSubItems[index];
                subItem.IsEnabledWriting = true;
                subItem.IsSucceedWriting = false;
                try
                {
                    if (this.CopterEty != null && this.CopterEty.Copter != null)
                    {
                        // Only a TimeoutException is caught below; the sub-item is then marked
                        // invalid and the loop moves on.
                        var cr = this.CopterEty.Copter.GetParamAsync(subItem.Name, 3000);
                        subItem.Value = await cr;
                        this.UpdateIfInvalidValue(subItem);
                    }
                }
                catch (TimeoutException)
                {
                    subItem.IsInvaildValue = true;
                }
                // Progress uses the index before it advances, so with 4 sub-items Percent goes 0,
                // 0.25, 0.5, 0.75.
                this.Percent = (float)(index * 1d / this.DesireToCheckSubItems.Count);

                // A timed-out or out-of-spec item is recorded and flags the whole check invalid;
                // cancellation is tested only after this, so the current item is always finished.
                if (subItem.IsInvaildValue)
                {
                    base.FailedSubItems.Add(subItem);
                    base.IsInvaildValue = true;
                }

                //至任务被取消
                if (cts.IsCancellationRequested)
                    break;
            }

            this.IsInitializating = false;
            this.IsChecking = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void UpdateIfInvalidValue(SubCheckingImteModel subItem)
        {
            switch (subItem.CheckType)
            {
                case CheckParamType.Fix:
                    // Invalid when the value matches none of FixValues; with FixValues {1}, a
                    // value of 1 passes and 2 fails.
                    subItem.IsInvaildValue = subItem.FixValues.All(x => x != subItem.Value);
                    break;
                case CheckParamType.Range:
                    // Bounds are inclusive: with Min 0 and Max 10, 10 passes and 10.5 fails. Any
                    // other CheckType leaves IsInvaildValue unchanged.
                    subItem.IsInvaildValue = subItem.Value > subItem.MaxValue || subItem.Value < subItem.MinValue;
                    break;

            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async Task LoadPreCheckingParams(PrireRa.Copters.PrireRaCopterType type, CancellationTokenSource cts)
        {
            this.FailedSubItems.Clear();
            this.Percent = 0;
            this.IsInvaildValue = false;
            // Reload only on first use or a copter-type change; otherwise the cached sub-items are
            // reused.
            if (this._preSelectedCopterType == null || this._preSelectedCopterType != type)
            {
                base.DesireToCheckSubItems.Clear();
                string path = null;
                switch (type)
                {
                    case PrireRa.Copters.PrireRaCopterType.E216:
                        // An E216 gets a file only when it is not on the new FCS; any type without
                        // a case leaves path null, so the list stays empty.
                        if (!(this.CopterEty.Copter as PrireRa.Copters.CopterImplSharedPart).IsNewFCS)
                            path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Config", "E216ParamsChecking.csv");
                        break;
                    case PrireRa.Copters.PrireRaCopterType.E386:
                        path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Config", "E386ParamsChecking.csv");
                        break;
                }

                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using (StreamReader sr = new StreamReader(path, System.Text.Encoding.Default))
                    {
                        string item;
                        string[] items = null;
                        while (!string.IsNullOrEmpty(item = await sr.ReadLineAsync()))
                        {
                            // Each row needs exactly six comma-separated fields: name, check type,
                            // fixed value, min, max and tip; other rows are skipped, and reading
                            // stops at the first blank line.
                            if ((items = item.Split(',')).Length != 6)
                                continue;

                            try
                            {
                                if (items[1] == nameof(CheckParamType.Fix) || items[1] == nameof(CheckParamType.Range))
                                {
                                    SubCheckingImteModel subItem = new SubCheckingImteModel();
                                    subItem.Name = items[0];
                                    subItem.CheckType = (items[1] == nameof(CheckParamType.Range)) ? CheckParamType.Range : CheckParamType.Fix;
                                    // An empty fixed-value field becomes 0, while unparseable text
                                    // throws FormatException and skips the row; min and max fall
                                    // back to 0 instead.
                                    subItem.FixValues = new List<float>() { items[2] == string.Empty ? 0 : float.Parse(items[2]) };
                                    subItem.MinValue = float.TryParse(items[3], out var val) ? val : default;
                                    subItem.MaxValue = float.TryParse(items[4], out val) ? val : default;
                                    subItem.Tip = items[5];
                                    subItem.MainItem = this;
                                    base.DesireToCheckSubItems.Add(subItem);
                                    // Cancelling the token ends this delay with an exception the
                                    // catches below don't handle, so it leaves the load.
                                    await Task.Delay(5, cts.Token).ConfigureAwait(false);
                                }
                            }
                            catch (ArgumentNullException)
                            {
                                continue;
                            }
                            catch (FormatException)
                            {
                                continue;
                            }
                        }
                    }
                }
                // The type is recorded even when no file was found, so a later run for the same
                // type does not retry the load.
                _preSelectedCopterType = type;
            }
        }
    }
}
