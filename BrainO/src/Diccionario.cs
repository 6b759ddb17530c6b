/*
 * Supplies random localized words for three difficulty levels. Levels 1 and 2 draw from their own
 * 30-word lists with replacement, so a word can come up again. Level 3 draws from a pool of
 * indices that the caller shrinks by calling deleteFromList after a pick, so removed words are not
 * offered again until the pool is rebuilt. The pool, the last picked index and a pick counter are
 * static and shared by every caller.
 */
namespace BrainO
{
    using System;
    using System.Collections.Generic;
    using Brain_O.Localization;

    public class Diccionario
    {
        /// <summary>
        /// Indices into LEVEL3 still open for level-3 picks. It is created only inside getRandom,
        /// so it is null until the first rebuild there.
        /// </summary>
        private static List<int> wordsLeft;
        /// <summary>
        /// Each word list is localized once, when the class is initialized, and the arrays keep the
        /// strings returned then.
        /// </summary>
        private static readonly String[] LEVEL1 = { Localizator.Localize("word1"), Localizator.Localize("word2"), Localizator.Localize("word3"), Localizator.Localize("word4"),
                                              Localizator.Localize("word5"), Localizator.Localize("word6"), Localizator.Localize("word7"), Localizator.Localize("word8"),
                                              Localizator.Localize("word9"), Localizator.Localize("word10"), Localizator.Localize("word11"), Localizator.Localize("word12"),
                                              Localizator.Localize("word13"), Localizator.Localize("word14"), Localizator.Localize("word15"), Localizator.Localize("word16"),
                                              Localizator.Localize("word17"), Localizator.Localize("word18"), Localizator.Localize("word19"), Localizator.Localize("word20"),
                                              Localizator.Localize("word21"), Localizator.Localize("word22"), Localizator.Localize("word23"), Localizator.Localize("word24"),
                                              Localizator.Localize("word25"), Localizator.Localize("word26"), Localizator.Localize("word27"), Localizator.Localize("word28"),
                                              Localizator.Localize("word29"), Localizator.Localize("word30")};

        private static readonly String[] LEVEL2 = { Localizator.Localize("word31"), Localizator.Localize("word32"), Localizator.Localize("word33"), Localizator.Localize("word34"),
                                              Localizator.Localize("word35"), Localizator.Localize("word36"), Localizator.Localize("word37"), Localizator.Localize("word38"),
                                              Localizator.Localize("word39"), Localizator.Localize("word40"), Localizator.Localize("word41"), Localizator.Localize("word42"),
                                              Localizator.Localize("word43"), Localizator.Localize("word44"), Localizator.Localize("word45"), Localizator.Localize("word46"),
                                              Localizator.Localize("word47"), Localizator.Localize("word48"), Localizator.Localize("word49"), Localizator.Localize("word50"),
                                              Localizator.Localize("word51"), Localizator.Localize("word52"), Localizator.Localize("word53"), Localizator.Localize("word54"),
                                              Localizator.Localize("word55"), Localizator.Localize("word56"), Localizator.Localize("word57"), Localizator.Localize("word58"),
                                              Localizator.Localize("word59"), Localizator.Localize("word60")};

        private static readonly String[] LEVEL3 = { Localizator.Localize("word61"), Localizator.Localize("word62"), Localizator.Localize("word63"), Localizator.Localize("word64"),
                                              Localizator.Localize("word65"), Localizator.Localize("word66"), Localizator.Localize("word67"), Localizator.Localize("word68"),
                                              Localizator.Localize("word69"), Localizator.Localize("word70"), Localizator.Localize("word71"), Localizator.Localize("word72"),
                                              Localizator.Localize("word73"), Localizator.Localize("word74"), Localizator.Localize("word75"), Localizator.Localize("word76"),
                                              Localizator.Localize("word77"), Localizator.Localize("word78"), Localizator.Localize("word79"), Localizator.Localize("word80"),
                                              Localizator.Localize("word81"), Localizator.Localize("word82"), Localizator.Localize("word83"), Localizator.Localize("word84"),
                                              Localizator.Localize("word85"), Localizator.Localize("word86"), Localizator.Localize("word87"), Localizator.Localize("word88"),
                                              Localizator.Localize("word89"), Localizator.Localize("word90")};

        /// <summary>
        /// Index into LEVEL3 of the latest level-3 pick, which deleteFromList removes from the
        /// pool.
        /// </summary>
        private static int pos;
        /// <summary>
        /// Counts level-3 picks since the pool was last rebuilt.
        /// </summary>
        private static int restriction;

        /// <summary>
        /// Returns a random word for level 1, 2 or 3, or an empty string for any other level. rep
        /// and firstTime matter only for level 3, where they decide whether the pool is rebuilt
        /// before picking.
        /// </summary>
        public static String getRandom(int level, int rep, Boolean firstTime)
        {
            // Seeded from a fresh GUID's hash so that instances created in quick succession do not
            // share a seed.
            Random rnd = new Random(Guid.NewGuid().GetHashCode());

            if (level == 1)
            {
                // Next(n) yields 0 to n-1, so any of the 30 entries can be returned, including the
                // one returned last time.
                return LEVEL1[rnd.Next(LEVEL1.Length)];
            }

            if (level == 2)
            {
                return LEVEL2[rnd.Next(LEVEL2.Length)];
            }

            if (level == 3)
            {
                // Because & binds tighter than ||, the pool is rebuilt when rep is 0 on a first
                // time, when a first time finds fewer than 9 indices left, or when more than 20
                // picks were made since the last rebuild. Example: after 21 picks restriction is
                // 21, so the 22nd call rebuilds before it picks.
                if (rep == 0 & firstTime || (firstTime && wordsLeft.Count < 9 || (restriction > 20)))
                {
                    // Refills with 0 to 29, one entry per LEVEL3 word, so every word is available
                    // again.
                    wordsLeft = new List<int>();
                    for (int i = 0; i < LEVEL3.Length; i++)
                    {
                        wordsLeft.Add(i);
                   
                    }

                    restriction = 0;
                }

                // pos is shared static state: deleteFromList removes whichever word was picked last,
                // so a pick and its removal must not be interleaved with another level-3 pick.
                pos = wordsLeft[rnd.Next(wordsLeft.Count)];
                // Prints the chosen word and the pool size, counted before any deletion.
                Console.WriteLine("palabra = " + LEVEL3[pos] + " et left words = {0}", wordsLeft.Count);
                restriction++;
                return LEVEL3[pos];
            }

            return "";
        }

        
        /// <summary>
        /// Removes the last level-3 pick from the pool, and other levels keep no pool. Remove
        /// matches the stored index by value, so a second call for the same pick removes nothing.
        /// </summary>
        public static void deleteFromList(int level) {
            if (level == 3) {
                wordsLeft.Remove(pos);
            }
        }


    }
}
