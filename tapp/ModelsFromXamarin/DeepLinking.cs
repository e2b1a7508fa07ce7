/*
 * Deep-link payload; a tapped notification sends it to the page as SaveInfo content.
 */
namespace tapp.ModelsFromXamarin
{
    public class DeepLinking
    {
        public string Link { get; set; }
    }
}
