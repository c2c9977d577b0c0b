/*
 * Lists speaker versions in order, from Old through V1_6, then Future.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public enum SpeakerVersionType { Old, V1_0, V1_1, V1_2, V1_3, V1_4, V1_5, V1_6,Future }
}
