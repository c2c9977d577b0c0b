/*
 * A base class that gathers, by reflection, every property of the concrete subclass whose type is
 * exactly T into one list. It stamps each found model's Name with its property name and gives
 * subclasses a hook per entry. The list is built once, during base construction, and then cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    public abstract class MonitoredParamsBase<T>: ObservableObject where T : ParamModel
    {
        private bool isInitializating = false;
        public bool IsInitializating
        {
            get
            {
                return isInitializating;
            }
            set
            {
                isInitializating = value;
            }
        }

        private List<T> _allParams;
        public IEnumerable<T> AllParams
        {
            get
            {
                if (_allParams == null)
                {
                    _allParams = new List<T>();

                    // GetProperties returns public properties only. A property typed as a subclass
                    // of T does not match Equals(type) and is skipped.
                    var prpties = this.GetType().GetProperties();

                    var type = typeof(T);
                    foreach (var item in prpties)
                    {
                        if (item.PropertyType.Equals(type))
                        {
                            var val = item.GetValue(this) as T;
                            if (val != null)
                            {
                                val.Name = item.Name;
                            }

                            // A null value is still added, and the hook also receives it.
                            _allParams.Add(val);
                            OnOnePropertyInstanced(val);
                        }
                    }
                }

                return _allParams;
            }
        }

        public MonitoredParamsBase()
        {
            // This runs before the derived constructor body. Properties assigned only there are
            // still null and stay null in the cached list.
            var objs = this.AllParams;
        }

        protected virtual void OnOnePropertyInstanced(T mode)
        {
            
        }

        
    }
}
