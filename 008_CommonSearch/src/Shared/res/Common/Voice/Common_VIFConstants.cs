/*
 * Holds fixed lookup tables for voice search: a country list, award names, search field names, and
 * sample voice commands for each country in that country's language. All are static readonly
 * arrays, so the references cannot be reassigned, but their elements can still be overwritten at
 * runtime.
 */
namespace Tizen.TV.Service.CommonSearch
{
    public static class VoiceConstants
    {
        /// <summary>
        /// Two-letter country codes. VoiceHint has an array for each of these, plus BR, which this
        /// list does not contain.
        /// </summary>
        public static readonly string[] UMD_SUPPORTED_COUNTRIES = { "US", "KR", "DE", "GB", "ES", "FR", "IT", "IN"};
        public static readonly string[] NAMED_AWARDS = { "Academy Award", "Emmy", "Golden Globe", "Golden Bear", "Golden Lion", "Golden Palm", "Goya"};
        public static readonly string[] GET_TO_POST_FIELDS = { "title", "genre", "cast", "director" };

        /// <summary>
        /// Sample voice commands, one array per country code. The arrays differ in length: US has
        /// 17 entries, KR has 13, IN has 11 and the rest have 12 each. Code that picks from them
        /// has to bound its index by each array's own Length.
        /// </summary>
        public static class VoiceHint
        {
            public static readonly string[] KR = { "나 혼자 산다 검색해줘", "라라랜드 찾아줘", "런닝맨 틀어줘", "영화 찾아줘", "액션 장르 찾아줘", "어린이 프로 찾아줘", "올해 나온 영화 찾아줘", "스포츠 방송 찾아줘", "유재석 나오는 프로그램 찾아줘", "송중기 나오는 것 찾아줘", "주성치 나오는 영화 찾아줘", "애니메이션 찾아줘", "그것이 알고싶다 찾아줘" };
            public static readonly string[] US = { "Show me Game of Thrones", "Watch Deadpool", "Find movies", "Watch an action movie", "Show me TV shows", "Search for La la land", "Let's watch Roseanne", "Show me something free", "Search for a horror", "Search for animes", "Show me something for kids", "Search for TV show dramas", "Show me Chris Evans movies", "Find new movies", "Show me TV shows from this week", "Show me movies from the 90s", "Search for movies starring Emma Stone" };
            public static readonly string[] GB = { "Show me Peppa Pig", "Play Frozen", "Find films", "Watch Bollywood movies", "Show me TV shows", "Search for La la land", "Play The Grinch", "Show me something to watch that's free", "Search for a horror", "Find animes", "Show me something for children", "Search for TV show dramas" };
            public static readonly string[] DE = { "Zeig mir Herzen schlagen laut", "Pay Day schauen", "Suche Filme aus", "Spiele einen Actionfilm ab", "Zeig mir Fernsehserien", "Suche nach La la land", "Herzen schlagen laut schauen", "Zeig mir etwas Kostenloses", "Suche nach einem Horrorfilm", "Suche nach Animes.", "Zeig mir etwas für Kinder",  "Such nach Dramaserien" };
            public static readonly string[] IT = { "Cerca Uno di famiglia", "Guardiamo Uno di famiglia", "Trova dei film", "Fammi vedere film d'azione", "Cerca delle serie TV", "Cerca La la land", "Avvia I Griffin", "Cerca qualcosa di gratuito", "Cerca un horror", "Cerca dei cartoni animati", "Cerca qualcosa per bambini", "Cercami un film thriller" };
            public static readonly string[] ES = { "Muéstrame Maléfica", "Veamos Star Wars", "Buscar películas", "Veamos una peli solo para adultos", "Muéstrame series de televisión", "Buscar La la land",  "Veamos Roseanne", "Buscar algo gratis", "Busca algo de terror", "Busquemos animes", "Muéstrame algo apto para niños", "Busca series de drama" };
            public static readonly string[] FR = { "Montre-moi Le retour du héros", "Voir Meurtres en Cornouaille", "Mets un film", "Regarder un film d'action", "Montre-moi des émissions télé", "Cherche La la land", "Regardons Clem", "Montre-moi quelque chose de gratuit", "Cherche un thriller", "Recherche des animes", "Montre-moi quelque chose pour les enfants", "Cherche des films drame" };
            /// <summary>
            /// BR has hints but no entry in UMD_SUPPORTED_COUNTRIES, so a lookup driven only by
            /// that list would never reach it.
            /// </summary>
            public static readonly string[] BR = { "Mostrar Para Sempre Alice", "Assistir ao filme Avatar", "Buscar filmes", "Assistir a um filme de ação", "Me mostre programas de televisão", "Busque La la land", "Vamos assistir a True Detective", "Mostrar programas grátis", "Procure um filme de terror", "Busque animes", "Quer ver programação infantil", "Busque filmes de suspense" };
            /// <summary>
            /// C# array initializers allow the trailing comma after the last string and add no
            /// empty element for it, so IN keeps 11 entries.
            /// </summary>
            public static readonly string[] IN = { "Show me Game of Thrones", "I would like to watch Star Wars", "Find movies", "I would like to watch an action movie", "Show me TV shows", "Search for La la land", "Let's watch Friends", "Search for a horror", "Search for animated movies", "Show me something to watch for kids", "Search for drama TV shows", };
        };
    }
}
