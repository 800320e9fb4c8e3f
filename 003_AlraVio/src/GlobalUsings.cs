// The program's classes stand in several namespaces (Alravio, AlraVio, CalbeLia, EvbeTra); each file
// sees all of them, as the callers expect.
global using Alravio;
global using AlraVio;
global using CalbeLia;
global using EvbeTra;
global using EvbeTra.Units;
global using MediaDye = TelvoVio.MediaDye;
