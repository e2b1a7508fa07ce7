/*
 * Platform contract for running scripts built in C# on the hosted web page.
 */
namespace tapp.Helpers
{
    public interface IAngularConnectorService
    {
        void SendDatasTurn();

        void SendToAngular(string data);

        void WriteToLocalStorage(string jsCommand);
    }
}
