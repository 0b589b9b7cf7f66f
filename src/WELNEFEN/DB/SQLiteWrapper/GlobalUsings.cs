// The wrapper's SQLite types are those of the package sqlite-net-pcl, under the names the files use.
global using TableAttribute = SQLite.TableAttribute;
global using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
global using AutoIncrementAttribute = SQLite.AutoIncrementAttribute;
global using IgnoreAttribute = SQLite.IgnoreAttribute;
global using ColumnAttribute = SQLite.ColumnAttribute;
global using SQLiteConnection = SQLite.SQLiteConnection;
global using SQLiteException = SQLite.SQLiteException;
global using SQLite3 = SQLite.SQLite3;
global using DateTime = System.DateTime;
