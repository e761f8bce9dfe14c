// Stands in for ADODB.Command, Parameters and Parameter of the ADO COM library: a SQL text with positional ?
// markers whose parameters are bound in the order they were appended, run on SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace ADODB
{
    public class Command
    {
        private readonly Parameters parametry = new Parameters();

        public Connection ActiveConnection { get; set; }

        public string CommandText { get; set; }

        public CommandTypeEnum CommandType { get; set; }

        public Parameters Parameters
        {
            get { return parametry; }
        }

        public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
        {
            // Name, Direction and Size are ignored in this stub, unlike ADO, which keeps them on
            // the Parameter.
            return new Parameter(Type, Value);
        }

        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options = -1)
        {
            if (ActiveConnection == null)
            {
                throw new InvalidOperationException("The connection cannot be used to perform this operation.");
            }
            using (SqliteCommand cmd = ActiveConnection.Przygotuj(CommandText, parametry.Lista))
            {
                RecordsAffected = cmd.ExecuteNonQuery();
            }
            // Always null here, unlike ADO's Execute, which returns a Recordset object; the
            // Parameters argument is ignored too.
            return null;
        }
    }

    public class Parameters
    {
        internal readonly List<Parameter> Lista = new List<Parameter>();

        public void Append(object Object)
        {
            Lista.Add((Parameter)Object);
        }
    }

    public class Parameter
    {
        private readonly DataTypeEnum typ;
        private readonly object wartosc;

        internal Parameter(DataTypeEnum typ, object wartosc)
        {
            this.typ = typ;
            this.wartosc = wartosc;
        }

        internal object DoBazy()
        {
            if (wartosc == null || wartosc is DBNull)
            {
                return DBNull.Value;
            }
            if (typ == DataTypeEnum.adInteger)
            {
                return Convert.ToInt32(wartosc, CultureInfo.InvariantCulture);
            }
            if (typ == DataTypeEnum.adVarChar || typ == DataTypeEnum.adVarWChar)
            {
                return wartosc is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(wartosc, CultureInfo.InvariantCulture);
            }
            return wartosc;
        }
    }
}
