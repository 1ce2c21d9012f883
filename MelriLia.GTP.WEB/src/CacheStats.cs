/*
 * Counts image cache activity in static fields, which code in this assembly updates and anyone can
 * read through getters.
 */
namespace MelriLia.GTP.WEB
{
    public class CacheStats
    {
        /// <summary>
        /// These are internal, so only this assembly can change them. They all start at zero and
        /// are shared by every caller.
        /// </summary>
        internal static int imagesSeen = 0;
        internal static int imagesRemovedFromCache = 0;
        internal static int imagesDuplicates = 0;
        internal static int numberOfExceptionsOnCacheInsertions = 0;

        public static int NumberOfExceptionsOnCacheInsertions
        {
            get
            {
                return CacheStats.numberOfExceptionsOnCacheInsertions;
            }
        }
        public static int ImagesSeen
        {
            get
            {
                return CacheStats.imagesSeen;
            }
        }
        public static int ImagesRemovedFromCache
        {
            get
            {
                return CacheStats.imagesRemovedFromCache;
            }
        }
        public static int ImagesDuplicates
        {
            get
            {
                return CacheStats.imagesDuplicates;
            }
        }
        /// <summary>
        /// Seen minus removed, with duplicates not subtracted, so 10 seen and 3 removed gives 7.
        /// </summary>
        public static int CalculatedAmountOfLiveImages
        {
            get
            {
                return (CacheStats.imagesSeen - CacheStats.imagesRemovedFromCache);
            }
        }
    }
}
