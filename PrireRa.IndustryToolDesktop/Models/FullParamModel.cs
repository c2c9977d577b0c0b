/*
 * Extends a PID parameter model with a metadata item and reference text, both plain fields that
 * raise no change notice, and a nullable comparison value that is the only one set through the
 * inherited Set helper.
 */
using System;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class FullParamModel : PIDParamModel
    {
        private ParameterMetaDataSource.Item intro;
        public ParameterMetaDataSource.Item Intro
        {
            get => intro;
            set => intro = value;
        }

        private string referenceContent;
        public string ReferenceContent
        {
            get => referenceContent;
            set => referenceContent = value;
        }

        private Nullable< float> _ComparedValue;
        public Nullable<float> ComparedValue
        {
            get => _ComparedValue;
            set => Set(ref _ComparedValue, value);
        }

    }
}
