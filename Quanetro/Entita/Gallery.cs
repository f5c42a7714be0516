/*
 * Holds the Immagine items in a collection that tells bound views of changes.
 */
using System.Collections.ObjectModel;

namespace Quanetro.Entita
{
    public class Gallery
    {
        public ObservableCollection<Immagine> Immagini { get; set; } = new ObservableCollection<Immagine>();
    }
}
