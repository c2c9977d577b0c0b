/*
 * Holds whether an update succeeded, with an error message.
 */
namespace PrireRa.VersionControl.Model
{
    public class UpdateReturnInfo
    {
       public bool IsSuccessful { get; set; }
       public string ErrorMessage { get; set; }
    }
}
