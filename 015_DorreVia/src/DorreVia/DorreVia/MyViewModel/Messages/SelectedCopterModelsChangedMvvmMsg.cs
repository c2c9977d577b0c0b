using System.Collections;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SelectedCopterModelsChangedMvvmMsg
    {
        public IList SelectedCopterModels { get; set; }
    }
}
