namespace Quanetro {
    using System.Reflection;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Lingua {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Lingua() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Domus.Lingua", typeof(Lingua).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse che utilizzano questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiornamenti in corso....
        /// </summary>
        internal static string AggiornamentiInCorso {
            get {
                return ResourceManager.GetString("AggiornamentiInCorso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Benvenuti.
        /// </summary>
        internal static string Benvenuti {
            get {
                return ResourceManager.GetString("Benvenuti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Buona visita.
        /// </summary>
        internal static string BuonaVisita {
            get {
                return ResourceManager.GetString("BuonaVisita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Chiudi.
        /// </summary>
        internal static string ChiudiApp {
            get {
                return ResourceManager.GetString("ChiudiApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cognome.
        /// </summary>
        internal static string Cognome {
            get {
                return ResourceManager.GetString("Cognome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data prenotazione.
        /// </summary>
        internal static string DataVisita {
            get {
                return ResourceManager.GetString("DataVisita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a E-mail.
        /// </summary>
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore durate l&apos;aggiornamento.
        /// </summary>
        internal static string ErroreAggiornamento {
            get {
                return ResourceManager.GetString("ErroreAggiornamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore Connessione al DB.
        /// </summary>
        internal static string ErroreConnessioneDB {
            get {
                return ResourceManager.GetString("ErroreConnessioneDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore, la prenotazione non è stata inviata.
        /// </summary>
        internal static string ErrorePrenota {
            get {
                return ResourceManager.GetString("ErrorePrenota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grazie.
        /// </summary>
        internal static string Grazie {
            get {
                return ResourceManager.GetString("Grazie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Guida App.
        /// </summary>
        internal static string GuidaApp {
            get {
                return ResourceManager.GetString("GuidaApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni sul sito web.
        /// </summary>
        internal static string Inaugurazione_desc {
            get {
                return ResourceManager.GetString("Inaugurazione_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo.
        /// </summary>
        internal static string Indirizzo {
            get {
                return ResourceManager.GetString("Indirizzo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a INFO.
        /// </summary>
        internal static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a LINGUA.
        /// </summary>
        internal static string Lingua_txt {
            get {
                return ResourceManager.GetString("Lingua_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Chiusura per manutenzione.
        /// </summary>
        internal static string Manutenzione_desc {
            get {
                return ResourceManager.GetString("Manutenzione_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I mosaici della Basilica.
        /// </summary>
        internal static string Mosaici {
            get {
                return ResourceManager.GetString("Mosaici", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        internal static string Nome {
            get {
                return ResourceManager.GetString("Nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per aver visitato il museo.
        /// </summary>
        internal static string PerAverVisitatoIlMuseo {
            get {
                return ResourceManager.GetString("PerAverVisitatoIlMuseo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La prenotazione è stata inviata correttamente.
        /// </summary>
        internal static string PrenotazioneInviata {
            get {
                return ResourceManager.GetString("PrenotazioneInviata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Richiedi informazioni.
        /// </summary>
        internal static string RichiediInformazioni {
            get {
                return ResourceManager.GetString("RichiediInformazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Telefono.
        /// </summary>
        internal static string Telefono {
            get {
                return ResourceManager.GetString("Telefono", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Territorio.
        /// </summary>
        internal static string Territorio {
            get {
                return ResourceManager.GetString("Territorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvicina il telefono alla targhetta.
        /// </summary>
        internal static string Tutorial1 {
            get {
                return ResourceManager.GetString("Tutorial1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricevi notifiche e commenti sulle opere.
        /// </summary>
        internal static string Tutorial2 {
            get {
                return ResourceManager.GetString("Tutorial2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Consulta il biglietto virtuale.
        /// </summary>
        internal static string Tutorial3 {
            get {
                return ResourceManager.GetString("Tutorial3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lascia il tuo parere sulla visita..
        /// </summary>
        internal static string valutalavisita {
            get {
                return ResourceManager.GetString("valutalavisita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica Aggiornamenti.
        /// </summary>
        internal static string VerificaAggiornamenti {
            get {
                return ResourceManager.GetString("VerificaAggiornamenti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Versione.
        /// </summary>
        internal static string Versione {
            get {
                return ResourceManager.GetString("Versione", resourceCulture);
            }
        }
    }
}
