/*
 * Guard and TypeLoader are one class each, written in DPI.Util; these aliases point the files that
 * import SOLRELIO.Util at them.
 */
global using Guard = DPI.Util.Guard;
global using TypeLoader = DPI.Util.TypeLoader;
