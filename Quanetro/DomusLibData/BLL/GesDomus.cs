/*
 * Keeps an in-memory index of Scheda records, their SchedaContenuto texts and their SchedaFile
 * attachments, keyed by beacon Major/Minor pair, by record id and by language, alongside static
 * settings and service references. Build fills a fresh set of dictionaries from three lists and
 * swaps them in under a lock. The GetScheda overloads read under that same lock, resolving a
 * beacon to an IDSCHEDA and then picking content and files for a language, falling back to
 * LINGUA_DEFAULT. Until Build has run, every lookup finds empty dictionaries and returns null
 * parts. The remaining helpers persist string preferences through Xamarin.Forms application
 * properties and filter lists by language with an "it" fallback.
 */
using System;
using System.Collections.Generic;
using DomusLib.Entita;
using Quanetro.Entita;
using Xamarin.Forms;

namespace DomusLibData.BLL
{
	public static class GesDomus
	{
		/// <summary>
		/// Fallback language for the GetScheda lookups when the requested language has no entry.
		/// </summary>
		public static string LINGUA_DEFAULT="it";

		/// <summary>
		///  numero di segnali beacon da controllare per verificare quale è il più ptossimo
		/// </summary>
		public static int Beacon_nCheckProssimita=4;
		/// <summary>
		/// metri di sicurezza entro il quale il segnale è attendibile
		/// </summary>
		public static double Beacon_metriProssimita=0.7;
		/// <summary>
		/// metri di sicurezza oltre il quale il segnale viene scartato
		/// </summary>
		public static double Beacon_metriDaScartare=5;

		public static bool NonAprireScheda=false;

		public static bool isDebug = false;

		public static bool IsStandBy = false;

		public static bool Beacon_isSegnaleVicino = false;

		public static int NBeaconVistiPerValutazione=5;

		public static string NomeUltimaOpera=string.Empty;


		public static string key_B0="<KEY_B0>";
		public static string key_B8="<KEY_B8>";


		public static IGestioneFile gestioneFile;
		public static Quanetro.Entita.IAudio gestioneAudio;
		public static Quanetro.Entita.IOrientationHandler schermo;

		public static Quanetro.BLL.IGesDevice gestioneDevice;
		public static Quanetro.Entita.ILocalize localize;

		/// <summary>
		/// Lock shared by Build and all the GetScheda overloads, so readers never see some
		/// dictionaries from one Build and some from another.
		/// </summary>
		private static object oDic=new Object();

		// key is major,minor => id scheda
		private static Dictionary<string, int> dicBeacon =new Dictionary<string, int>(); 
		// key is idscheda => record
		private static Dictionary<int, Scheda> dicS=new Dictionary<int, Scheda>();
		// key is idschedacontenuto=> record
		private static Dictionary<int, SchedaContenuto> dicC=new Dictionary<int, SchedaContenuto>();
		// key is idschedafile => record
		private static Dictionary<int, SchedaFile> dicF=new Dictionary<int, SchedaFile>();
		// key is idscheda => record
		private static Dictionary<int, List<SchedaContenuto>> dicSC=new Dictionary<int, List<SchedaContenuto>>();
		// key is idscheda => record
		private static Dictionary<int, List<SchedaFile>> dicSF=new Dictionary<int, List<SchedaFile>>();

		// key is idscheda => 
		private static Dictionary<int, Dictionary<string, SchedaContenuto>> lngSC=new Dictionary<int, Dictionary<string, SchedaContenuto>>();
		private static Dictionary<int, Dictionary<string, List<SchedaFile>>> lngSF=new Dictionary<int, Dictionary<string, List<SchedaFile>>>();

		/// <summary>
		/// Key format for dicBeacon: Major "12" with Minor "3" gives "12,3"; string.Format writes
		/// null arguments as empty text, so a null pair gives ",".
		/// </summary>
		private static string PKBeacon(string Major,string Minor)
		{
			return string.Format("{0},{1}",Major,Minor);
		}


		/// <summary>
		/// Each input list is read once into local dictionaries. Readers only see the result when
		/// the swap at the end runs, and building outside the lock keeps lookups from waiting
		/// during the loops.
		/// </summary>
		public static void Build(List<Scheda> listaS,List<SchedaContenuto> listaC, List<SchedaFile> listaF)
		{
			Dictionary<string,int> tmp_dicBeacon=new Dictionary<string,int>();
			Dictionary<int, Scheda> tmp_dicS=new Dictionary<int, Scheda>();
			Dictionary<int, SchedaContenuto> tmp_dicC=new Dictionary<int, SchedaContenuto>();
			Dictionary<int, SchedaFile> tmp_dicF=new Dictionary<int, SchedaFile>();
			Dictionary<int, List<SchedaContenuto>> tmp_dicSC=new Dictionary<int, List<SchedaContenuto>>();
			Dictionary<int, List<SchedaFile>> tmp_dicSF=new Dictionary<int, List<SchedaFile>>();
			Dictionary<int, Dictionary<string, SchedaContenuto>> tmp_lngSC=new Dictionary<int, Dictionary<string, SchedaContenuto>>();
			Dictionary<int, Dictionary<string, List<SchedaFile>>> tmp_lngSF=new Dictionary<int, Dictionary<string, List<SchedaFile>>>();

			// Scheda 
			foreach (Scheda item in listaS) {
				// tutte le schede		
				if(!tmp_dicS.ContainsKey(item.IDSCHEDA)){
					tmp_dicS.Add(item.IDSCHEDA, item);
				}
				// build tabella beacon
				string chiave=PKBeacon(item.Major, item.Minor);
				// If two schede share the same Major/Minor pair, the beacon resolves to whichever
				// comes first in listaS.
				if(!tmp_dicBeacon.ContainsKey(chiave))
				{
					tmp_dicBeacon.Add(chiave, item.IDSCHEDA);
				}
			}


			foreach (SchedaContenuto item in listaC) {
				// tutte i contenuti
				if(!tmp_dicC.ContainsKey(item.IDSCHEDACONTENUTO)){
					tmp_dicC.Add(item.IDSCHEDACONTENUTO, item);
				}

				List<SchedaContenuto> tmpListaSC;
				// The per-scheda list keeps every content item in input order, all languages
				// included, and is what the out-parameter GetScheda returns.
				if(tmp_dicSC.ContainsKey(item.IDSCHEDA))
				{
					tmpListaSC=tmp_dicSC[item.IDSCHEDA];
				}else{
					tmpListaSC=new List<SchedaContenuto>();
					tmp_dicSC.Add(item.IDSCHEDA, tmpListaSC);
				}
				tmpListaSC.Add(item);

				Dictionary<string, SchedaContenuto> tmp_lang;
				if(tmp_lngSC.ContainsKey(item.IDSCHEDA))
				{
					tmp_lang=tmp_lngSC[item.IDSCHEDA];
				}else{
					tmp_lang=new Dictionary<string, SchedaContenuto>();
					tmp_lngSC.Add(item.IDSCHEDA,tmp_lang);
				}
				// Only the first content item per language per scheda is indexed, so a second "en"
				// text for the same scheda is reachable only through dicSC.
				if(! tmp_lang.ContainsKey(item.Lng))
				{
					tmp_lang.Add(item.Lng,item);
				}
			}

			foreach (SchedaFile item in listaF) {
				// tutti i fl file
				if(!tmp_dicF.ContainsKey(item.IDSCHEDAFILE)){
					tmp_dicF.Add(item.IDSCHEDAFILE, item);
				}

				List<SchedaFile> tmpListaSF;
				if(tmp_dicSF.ContainsKey(item.IDSCHEDA))
				{
					tmpListaSF=tmp_dicSF[item.IDSCHEDA];
				}else{
					tmpListaSF=new List<SchedaFile>();
					tmp_dicSF.Add(item.IDSCHEDA, tmpListaSF);
				}
				tmpListaSF.Add(item);

				Dictionary<string, List<SchedaFile>> tmp_lang;
				if(tmp_lngSF.ContainsKey(item.IDSCHEDA))
				{
					tmp_lang=tmp_lngSF[item.IDSCHEDA];
				}else{
					tmp_lang=new Dictionary<string, List<SchedaFile>>();
					tmp_lngSF.Add(item.IDSCHEDA,tmp_lang);
				}
				List<SchedaFile> tmpf;
				// Files are grouped twice, by scheda and then by language, and every file is kept,
				// unlike contents where each language holds one item.
				if(tmp_lang.ContainsKey(item.Lng))
				{
					tmpf=tmp_lang[item.Lng];
				}else{
					tmpf=new List<SchedaFile>();
					tmp_lang.Add(item.Lng,tmpf);
				}
				tmpf.Add(item);
			}


			// All eight references are replaced together under the lock, so a lookup sees either
			// the previous index or the new one in full.
			lock(oDic)
			{
				dicBeacon=tmp_dicBeacon;
				dicS=tmp_dicS;
				dicC=tmp_dicC;
				dicF=tmp_dicF;
				dicSC=tmp_dicSC;
				dicSF=tmp_dicSF;
				lngSC=tmp_lngSC;
				lngSF=tmp_lngSF;
			}
		}


		/// <summary>
		/// Returns null only for an unknown beacon. The nested call takes the same lock again,
		/// which C# lock allows on the same thread.
		/// </summary>
		public static DomusLib.Entita.Opera GetScheda(string Major, string Minor, string Lng)
		{
			string codBeacon=PKBeacon(Major,Minor);
			lock(oDic)
			{
				if(dicBeacon.ContainsKey(codBeacon))
				{
					return GetScheda(dicBeacon[codBeacon],Lng);
				}
			}
			return null;
		}

		/// <summary>
		/// Always returns a non-null Opera whose parts may be null. Example: Lng "en" on a scheda
		/// with only "it" content yields the Italian content. The files list is the list stored in
		/// the index, so changes made by a caller alter the index too.
		/// </summary>
		public static DomusLib.Entita.Opera GetScheda(int IDSCHEDA, string Lng)
		{
			DomusLib.Entita.Opera o=new DomusLib.Entita.Opera();

			lock(oDic)
			{
				if(dicS.ContainsKey(IDSCHEDA))
				{
					o.scheda=dicS[IDSCHEDA];
				}else{
					o.scheda=null;
				}

				if(lngSC.ContainsKey(IDSCHEDA)){
					Dictionary<string,SchedaContenuto> mytmp=lngSC[IDSCHEDA];
					if(mytmp.ContainsKey(Lng))
					{
						o.contenuto=mytmp[Lng];
					}else if(mytmp.ContainsKey(LINGUA_DEFAULT)){
						o.contenuto=mytmp[LINGUA_DEFAULT];
					}else{
						o.contenuto=null;
					}
				}else{
					o.contenuto=null;
				}

				if(lngSF.ContainsKey(IDSCHEDA))
				{
					Dictionary<string,List<SchedaFile>> mytmpf=lngSF[IDSCHEDA];
					if(mytmpf.ContainsKey(Lng))
					{
						o.files=mytmpf[Lng];
					}else if(mytmpf.ContainsKey(LINGUA_DEFAULT)){
						o.files=mytmpf[LINGUA_DEFAULT];
					}else{
						o.files=null;
					}
				}else{
					o.files=null;
				}
			}// lock
			return o;
		}


		/// <summary>
		/// Unlike the Opera overload, returns all languages unfiltered, and each out value is null
		/// when the id has no entry.
		/// </summary>
		public static void GetScheda(int IDSCHEDA, out Scheda s,out List<SchedaContenuto> sc, out List<SchedaFile> sf)
		{	
			lock(oDic)
			{
				if(dicS.ContainsKey(IDSCHEDA))
				{
					s=dicS[IDSCHEDA];
				}else{
					s=null;
				}

				if(dicSC.ContainsKey(IDSCHEDA))
				{
					sc=dicSC[IDSCHEDA];
				}else{
					sc=null;
				}

				if(dicSF.ContainsKey(IDSCHEDA))
				{
					sf=dicSF[IDSCHEDA];
				}else{
					sf=null;
				}
			}
		}


		public static void SavePreferences(string Nome, string Valore)
		{
			Xamarin.Forms.Application.Current.Properties[Nome]=Valore;
			// The returned task is not awaited, so the write finishes in the background and any
			// failure goes unseen by the caller.
			Xamarin.Forms.Application.Current.SavePropertiesAsync();
		}

		public static string GetPreferences(string Nome)
		{
			// Returns "" for a missing key, and null when the stored value is not a string because
			// of the as cast.
			if(Xamarin.Forms.Application.Current.Properties.ContainsKey(Nome))
			{
				return Xamarin.Forms.Application.Current.Properties[Nome] as string;
			}
			return "";
		}

		/// <summary>
		/// Seleziona  la lingua corretta della lista delle schede multimediali,  altrimenti se non ci sono  mette in italiano
		/// </summary>
		public static List<SchedaFile>  ProcessaSchedaFile_Lingua(List<SchedaFile> lista, string lingua)
		{
			// An empty or null input gives an empty list, never null. These helpers use the
			// literal "it" rather than LINGUA_DEFAULT.
			List<SchedaFile> r=new List<SchedaFile>();

			if(lista==null || lista.Count==0)
			{
				return r;
			}

			if(lingua==null || lingua==string.Empty)
			{
				lingua="it";
			}
			foreach (var item in lista) {
				if(item.Lng==lingua	&& item.IsDeleted==false && item.IsHidden==false){
					r.Add(item);
				}
			}
			// Deleted or hidden items do not count, so "en" with only hidden "en" files retries as
			// "it". Recursion happens at most once, since the "it" call never recurses.
			if(r.Count==0  && lingua!="it"){
				return ProcessaSchedaFile_Lingua(lista,"it");
			}
			return r;
		}

		/// <summary>
		/// Seleziona  la lingua corretta della scheda,  altrimenti se non c'è  mette in italiano
		/// </summary>
		public static SchedaContenuto ProcessaSchedaContenuto_Lingua(List<SchedaContenuto> lista, string lingua)
		{
			// A null or empty list yields a new blank SchedaContenuto rather than null.
			SchedaContenuto r=new SchedaContenuto();
			if(lista==null || lista.Count==0)
			{
				return r;
			}

			if(lingua==null || lingua==string.Empty)
			{
				lingua="it";
			}
			foreach (var item in lista) {
				// The loop does not stop at a match, so with two items in the same language the
				// last one wins.
				if(item.Lng==lingua){
					r=item;
				}
			}
		
			// With no match, r stays the blank instance, so a non-"it" language retries with "it",
			// and "it" with no match returns the blank instance.
			if(r.Lng!=lingua  && lingua!="it"){
				return ProcessaSchedaContenuto_Lingua(lista,"it");
			}
			return r;
		}

	}
}
