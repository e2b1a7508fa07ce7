/*
 * Type-tagged envelope; the tests show Type holding Content's full class name, as with
 * DeepLinking.
 */
namespace tapp.models
{
    public class SaveInfo
    {
        public string Type { get; set; }
        public object Content { get; set; }
    }
}
