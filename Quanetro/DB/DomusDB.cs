/*
 * Stores the cards (Scheda), their contents (SchedaContenuto) and their file records (SchedaFile)
 * in one SQLite file, through one asynchronous connection reached by the static DB instance, which
 * is created on first use. The constructor waits until all three tables exist, so every later
 * query and save can rely on them. A card is found by its Minor and Major pair, while its contents
 * and files are read by the card's IDSCHEDA.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using DomusLib.Entita;

namespace Quanetro.DB
{
    /// <summary>
    /// The app's SQLite store of the cards, their contents and their files.
    /// </summary>
    public class DomusDB
    {
        static DomusDB database;

        /// <summary>
        /// Opened on first use, in the file the platform's IFileHelper gives.
        /// </summary>
        public static DomusDB DB
        {
            get
            {
                if (database == null)
                    database = new DomusDB(DependencyService.Get<IFileHelper>().GetLocalFilePath("DomusSQLite.db3"));
                return database;
            }
        }

        readonly SQLiteAsyncConnection conn;

        public DomusDB(string dbPath)
        {
            conn = new SQLiteAsyncConnection(dbPath);
            conn.CreateTableAsync<Scheda>().Wait();
            conn.CreateTableAsync<SchedaContenuto>().Wait();
            conn.CreateTableAsync<SchedaFile>().Wait();
        }

        public Task<List<Scheda>> GetScheda()
        {
            return conn.Table<Scheda>().ToListAsync();
        }

        public Task<Scheda> GetScheda(string Minor, string Major)
        {
            // Completes with null when no card has this Minor and Major pair.
            return conn.Table<Scheda>().Where(s => s.Minor == Minor && s.Major == Major).FirstOrDefaultAsync();
        }

        public Task<List<SchedaContenuto>> GetSchedaContenuto_daIDSCHEDA(int IDSCHEDA)
        {
            return conn.Table<SchedaContenuto>().Where(s => s.IDSCHEDA == IDSCHEDA).ToListAsync();
        }

        public Task<List<SchedaFile>> GetSchedaFileIDSCHEDA(int IDSCHEDA)
        {
            return conn.Table<SchedaFile>().Where(s => s.IDSCHEDA == IDSCHEDA).ToListAsync();
        }

        public Task<int> SaveScheda(Scheda scheda)
        {
            // InsertOrReplace goes by primary key, so a record whose key is already stored
            // overwrites that row; the task gives the number of rows changed.
            return conn.InsertOrReplaceAsync(scheda);
        }

        public Task<int> SaveSchedaContenuto(SchedaContenuto scheda)
        {
            return conn.InsertOrReplaceAsync(scheda);
        }

        public Task<int> SaveSchedaFile(SchedaFile scheda)
        {
            return conn.InsertOrReplaceAsync(scheda);
        }
    }
}
