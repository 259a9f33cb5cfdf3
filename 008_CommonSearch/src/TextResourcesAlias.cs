// The string table of 021 is written TextResources.Resources.X across the files of this plug-in.
global using TextResources = SearchTextResources.TextResources;
