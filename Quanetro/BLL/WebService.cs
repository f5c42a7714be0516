/*
 * Talks to a remote server over HTTP to fetch incremental content updates, poll maintenance
 * status, send a feedback vote and post a booking. GetUpdate, IsStandBy and Vota return at once
 * and run their work on the thread pool, reporting back only through static fields and app
 * preferences, so the startup screen polls isDownloadFinito, totElementUpdate, progressPerc and
 * isUpdateFinito. A downloaded update is deserialized and handed to ProcessaUpdate, which stores
 * each record in the local database, fetches visible files, advances progress and finally saves
 * the server's lastcheck. Calls that must fail fast share clientTimeOut, while the booking post
 * goes through client, which has the default timeout.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Quanetro.Entita;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using DomusLib.Entita;
using DomusLibData.BLL;

namespace Quanetro.BLL
{
    public static class WebService
    {

        // The setting QUANETRO_SERVER points the app at another server, such as the stand-in in stubs/.
        static string PathUrlServer = Environment.GetEnvironmentVariable("QUANETRO_SERVER") ?? "https://app.heritage-guide.example/";

        //Tempo massimo xchè scatti l'errore di mancanza di connessione
        static int TimeOutSecond = 5;


        //usato soltanto nello startup per la gestione dell'aggiornamento.
        public static bool isDownloadFinito = false;
        /// <summary>
        /// Weighted size of the current update, used as the divisor for progressPerc; -1 means
        /// there is nothing to process or the request failed.
        /// </summary>
        public static int totElementUpdate = 0;
        public static int progressPerc = 0;
        public static bool isUpdateFinito = false;

        /// <summary>
        /// Shared by ApiPostAsync and getFileFromUrl, so those requests wait as long as the default
        /// HttpClient timeout allows.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        // One client for every call that gives up after TimeOutSecond, so that no call leaves a
        // client of its own, and its connections, behind.
        static readonly HttpClient clientTimeOut = new HttpClient() { Timeout = new TimeSpan(0, 0, TimeOutSecond) };

        /// <summary>
        /// Counts file records that failed to save or download in the last ProcessaUpdate run,
        /// which resets it to 0 at its start.
        /// </summary>
        public static int nErrori = 0;

        /// <summary>
        /// Fire and forget: the caller gets no task back and learns the outcome only from the
        /// static flags.
        /// </summary>
        public static void GetUpdate(string LastUpdate)
        {

            Task.Run(async () =>
            {
                await GetUpdate_internal(LastUpdate);

            });
        }

        static async Task<string> GetUpdate_internal(string LastUpdate)
        {

            try
            {

                WebService.isDownloadFinito = false;

                // LastUpdate goes into the path exactly as given, without URL encoding, and the
                // ticks in dt make every URL different so no cached response is reused.
                string url = PathUrlServer + "api/app/"+ DomusLib.BLL.Secrets.APIKEY_APP + "/getupdate/" + LastUpdate + "?dt=" + DateTime.Now.Ticks.ToString();
                HttpResponseMessage response = await clientTimeOut.GetAsync(new Uri(url));

                if (response.IsSuccessStatusCode)
                {

                    string a = await response.Content.ReadAsStringAsync();
                    GetUpdate_ResultObj b = JsonConvert.DeserializeObject<GetUpdate_ResultObj>(a);

                    //dopo la deserializzazione setto isupdatefinito a false
                    WebService.isUpdateFinito = false;


                    // ProcessaUpdate is async void and is not awaited, so this method goes on
                    // while records are still being saved; isDownloadFinito is set inside it
                    // before saving starts.
                    WebService.ProcessaUpdate(b);


                }
                else
                {
                    //in questo modo l'interfaccia sa che ha finito e procede avanti
                    WebService.isDownloadFinito = true;
                    // A failed status code reaches the same end state as an exception: download
                    // finished with nothing to process.
                    WebService.totElementUpdate = -1;
                }

                //in modo che la downlodfinito lo senta quando invia e non un attimo dopo in cui potrebbero essere scritte diverse informazioni oppure causare blocchi  
                await Task.Delay(1);

            }
            catch (Exception)
            {
                //in questo modo l'interfaccia sa che ha finito e procede avanti
                WebService.isDownloadFinito = true;
                WebService.totElementUpdate = -1;
            }



           
            return "ciao";
        }


        #region StandByMode


        public static void IsStandBy()
        {

            Task.Run(async () =>
            {
                await IsStandBy_internal();

            });
        }

        static async Task<string> IsStandBy_internal()
        {

            try
            {
                string url = PathUrlServer + "api/app/StatoManutenzione?dt=" + DateTime.Now.Ticks.ToString();
                HttpResponseMessage response = await clientTimeOut.GetAsync(new Uri(url));

                if (response.IsSuccessStatusCode)
                {

                    string result = await response.Content.ReadAsStringAsync();

                    // Any '1' anywhere in the body means stand-by, so "1" and "10" both set true
                    // and "0" sets false. A non-success status or an exception leaves IsStandBy
                    // unchanged.
                    if(result.Contains("1"))
                    {
                        GesDomus.IsStandBy = true;
                    }
                    else
                    {
                        GesDomus.IsStandBy = false;
                    }
                 

                }


            }
            catch (Exception)
            {


            }

            return "";
        }


        #endregion


        #region Vota


        public static void Vota(string Voto)
        {

            Task.Run(async () =>
            {
                await Vota_internal(Voto);

            });
        }

        static async Task<string> Vota_internal(string Voto)
        {

            try
            {
                string url = PathUrlServer + "api/app/" + DomusLib.BLL.Secrets.APIKEY_APP + "/feedback/" + Voto + "/FEEDBACK_TOKEN/?dt=" + DateTime.Now.Ticks.ToString();
                HttpResponseMessage response = await clientTimeOut.GetAsync(new Uri(url));

                if (response.IsSuccessStatusCode)
                {

                    string result = await response.Content.ReadAsStringAsync();

                    // The "Votato" preference is written only after a success status, so a failed
                    // or timed-out call leaves it unset.
                    GesDomus.SavePreferences("Votato", "SI");


                }


            }
            catch (Exception)
            {


            }

            return "";
        }


        #endregion


        #region PRENOTA


        /// <summary>
        /// Unlike the other entry points this one is awaited by the caller, and network or JSON
        /// exceptions propagate to it, because ApiPostAsync catches nothing.
        /// </summary>
        public static async Task<AppResponse> PostPrenota(PrenotaRequest req)
        {

            var resp = await ApiPostAsync<AppResponse,PrenotaRequest>(PathUrlServer + "api/app/" + DomusLib.BLL.Secrets.APIKEY_APP + "/prenota", req);


            return resp;


        }

        #endregion


        #region _API



        private static async Task<T> ApiPostAsync<T,K>(string apiurl, K obj)
        {
            var content1 = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

            // The status code is not checked, so an error body is deserialized into T as well.
            var response = await client.PostAsync(apiurl, content1);
            var resultJSONstring1 = await response.Content.ReadAsStringAsync();
            var r = JsonConvert.DeserializeObject<T>(resultJSONstring1);

            return r;
        }


        #endregion



        #region procedure private


        static async Task<string> getFileFromUrl(string nomeFile)
        {
            try
            {
                string url1 = PathUrlServer + nomeFile;
                HttpResponseMessage response = await client.GetAsync(new Uri(url1));

                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    // The whole body is read into memory and returned as base64 text, whatever the
                    // status code; any exception yields "".
                    string img = Convert.ToBase64String(DomusLib.BLL.Uty.ConvertStreamToByteArray(stream));

                    return img;
                }


            }catch(Exception)
            {
                return "";
            }

        }



        static async void ProcessaUpdate(GetUpdate_ResultObj oggetto)
        {
            WebService.totElementUpdate = 0;
            WebService.nErrori = 0;

            // Each file record weighs 10 and every other record weighs 1. With 3 schede, 2 schedec
            // and 1 schedef the total is 3 + 2 + 10 = 15, and perc reaches 15 (100%) when all are
            // done.
            if (oggetto.schede != null) { WebService.totElementUpdate += oggetto.schede.Count; }
            if (oggetto.schedec != null) { WebService.totElementUpdate += oggetto.schedec.Count; }
            if (oggetto.schedef != null) { WebService.totElementUpdate += (oggetto.schedef.Count * 10); }

            // When every list is empty or null, -1 marks the empty update; none of the loops below
            // runs, so the value is never used as a divisor.
            if (WebService.totElementUpdate == 0) { WebService.totElementUpdate = -1; }
                                                                                        

            int perc = 0;
            // Set before any saving so the startup screen moves from waiting for the download to
            // showing progress.
            WebService.isDownloadFinito = true;

            if ((oggetto.schede != null) && (oggetto.schede.Count > 0))
            {
                foreach (Scheda scheda in oggetto.schede)
                {
                    //salva scheda su database
                    await Quanetro.DB.DomusDB.DB.SaveScheda(scheda);

                    perc += 1;

                    // Integer division truncates: with a total of 15, the first record gives 100 /
                    // 15 = 6.
                    WebService.progressPerc = (perc * 100) / WebService.totElementUpdate;
                }
            }

            if ((oggetto.schedec != null) && (oggetto.schedec.Count > 0))
            {
                foreach (SchedaContenuto scheda in oggetto.schedec)
                {
                    //salva scheda su database
                    await Quanetro.DB.DomusDB.DB.SaveSchedaContenuto(scheda);

                    perc += 1;
                    WebService.progressPerc = (perc * 100) / WebService.totElementUpdate;

                }
            }

            if ((oggetto.schedef != null) && (oggetto.schedef.Count > 0))
            {
                foreach (SchedaFile scheda in oggetto.schedef)
                {
                    //salva scheda su database
                    try
                    {

                        await Quanetro.DB.DomusDB.DB.SaveSchedaFile(scheda);

                        // Hidden or deleted file records are still saved to the database, but
                        // their files are not downloaded.
                        if ((scheda.IsHidden == false) && (scheda.IsDeleted == false))
                        { 
                            byte[] img = GesDomus.gestioneFile.DownloadPictureFromUrl(PathUrlServer + scheda.FileName);

                            string filename = DomusLib.BLL.Uty.getNomeFileFromPath(scheda.FileName);
                            GesDomus.gestioneFile.SavePictureToDisk(filename, img); 

                        }

                    }catch(Exception)
                    {
                        WebService.nErrori += 1;
                        // The first failure stops the file loop, so the remaining file records are
                        // neither saved nor counted in perc.
                        break;
                    }

                    perc += 10;
                    WebService.progressPerc = (perc * 100) / WebService.totElementUpdate;

                }
            }

       
            //in questo modo se ci sono stati degli errori nell'aggiornamento dei dati
            //non salva l'ultimo aggiornamento e li richiama al prossimo startup.
            if(WebService.nErrori > 0)
            {
                // isUpdateFinito becomes true here without the lastcheck preference being written.
                WebService.isUpdateFinito = true;
            }
            else if(perc == WebService.totElementUpdate)
            {
                //aggiorna lastcheck
                GesDomus.SavePreferences("lastupdate_check2", oggetto.lastcheck);

                WebService.isUpdateFinito = true;
            }
        }
        #endregion





    }
}
