/*
 * Runs a stored procedure to get the download servers and maps the reader rows into
 * Up3AsyncServidor objects. Up3Async tries them in the order they come back.
 */
using System;
using System.Collections.Generic;
using _ixvivex.Dados;
using _ixvivex.Dados.Utils;
using System.Data.SqlClient;

namespace _ixvivex.Tauro.Components
{
    public class Up3AsyncData
    {
        /// <summary>
        /// Método que obtém os servidores de Download
        /// </summary>
        public List<Up3AsyncServidor> GetServerCollection()
        {
            List<Up3AsyncServidor> result = new List<Up3AsyncServidor>();
            SqlDataReader dr = null;
            try
            {
                clsAcessoDados oDados = new clsAcessoDados();
                dr = oDados._ixvivexGetDataReader("[alriRia_Componentes].dbo.pd_Up3Async_ObterServidores");
                result = dr.ToListDataObject<Up3AsyncServidor>();
            }
            catch (Exception erroCollection)
            {
                // Only the message is kept in the new Exception. In Up3Async this escapes DoWork,
                // so RunWorkerCompleted sees an error and deletes the .tmp files.
                throw new Exception(erroCollection.Message);
            }
            finally 
            {
                // The reader is closed on every exit, including after the rethrow.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
            return result;
        }
    }
}
