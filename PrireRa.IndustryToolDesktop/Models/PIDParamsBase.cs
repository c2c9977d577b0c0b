using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// pid参数集: 子类每个PIDParamModel属性是一个飞控参数(属性名即参数名)
    /// </summary>
    public abstract class PIDParamsBase : ObservableObject
    {
        public bool IsInitializating { get; set; }

        public PIDParamsBase()
        {
            var objs = this.AllParams;
        }

        private List<PIDParamModel> _allParams;
        public IEnumerable<PIDParamModel> AllParams
        {
            get
            {
                return _allParams ?? (_allParams = GetType().GetProperties().Where(p => p.PropertyType == typeof(PIDParamModel)).Select(p =>
                {
                    var model = p.GetValue(this) as PIDParamModel ?? new PIDParamModel();
                    model.Name = p.Name;
                    p.SetValue(this, model);
                    return model;
                }).ToList());
            }
        }
    }
}
