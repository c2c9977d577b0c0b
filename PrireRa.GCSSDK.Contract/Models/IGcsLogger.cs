/*
 * Minimal logging sink that receives each message as a single string line.
 */
namespace PrireRa.Models
{
    public interface ILogger
    {
        void WriteLine(string content);
    }
}
