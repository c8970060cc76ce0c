using _ixvivex.Dados;
using _ixvivex.Funcoes;
using System;
using System.Data.SqlClient;

namespace _ixvivex.Tauro.Components.TribunalDeContas
{
    /// <summary>
    /// Define um usuário para acesso a um Tribunal de Contas.
    /// </summary>
    public class UsuarioTribunal
    {
        /// <summary>
        /// Holds the encrypted form of the password. The property encrypts on set and decrypts on
        /// get.
        /// </summary>
        private string dsSenha = string.Empty;

        /// <summary>
        /// Cpf do usuário que possui as permissões de acesso ao Tribunal de Contas.
        /// </summary>
        public string NuCpfUsuario { get; set; }

        /// <summary>
        /// Senha do acesso da instituição junto ao tribunal de contas.
        /// </summary>
        public string DsSenha 
        { 
            get 
            {
                // An empty stored value gives "" without calling the decryptor.
                if (string.IsNullOrEmpty(this.dsSenha))
                {
                    return "";
                }
                else
                {
                    clsCriptografia criptografia = new clsCriptografia();
                    return criptografia._ixvivexDescriptografa(this.dsSenha);
                }
            }
            set
            {
                clsCriptografia criptografia = new clsCriptografia();
                this.dsSenha = criptografia._ixvivexCriptografa(value);
            }
        }

        /// <summary>
        /// Cpf do tribunal.
        /// </summary>
        public string NuCpfTribunal { get; set; }

        /// <summary>
        /// CNPJ da Instituição.
        /// </summary>
        public string NuCnpj { get; set; }

        /// <summary>
        /// Construtor Vazio.
        /// </summary>
        public UsuarioTribunal()
        {

        }

        /// <summary>
        /// Cria uma instância de usuário para acesso a um Tribunal de Contas, utilizando os dados já configurados anteriormente.
        /// </summary>
        /// <param name="nuCpfUsuario"></param>
        public UsuarioTribunal(string nuCnpj, string nuCpfUsuario)
        {
            // Loads the stored credentials for this CNPJ and user pair. If there is no row, the
            // password and court CPF stay empty.
            SqlDataReader reader = null;

            try
            {
                this.NuCnpj = nuCnpj;
                this.NuCpfUsuario = nuCpfUsuario; 
 
                clsAcessoDados ad = new clsAcessoDados();

                ad._ixvivexAddParametro("@nu_cnpj", System.Data.SqlDbType.Char, this.NuCnpj);
                ad._ixvivexAddParametro("@nu_cpfUsuario", System.Data.SqlDbType.Char, this.NuCpfUsuario);

                reader = ad._ixvivexGetDataReader("[alriRia_Componentes].dbo.pd_DocGrid_ObterSenhaUsuarioTribunal");

                if (reader.HasRows)
                {
                    // If several rows come back, the values from the last row are kept.
                    while (reader.Read())
                    {
                        this.dsSenha = reader["ds_senha"].ToString();
                        this.NuCpfTribunal = reader["nu_cpfTribunal"].ToString();
                    }
                }

            }
            catch (Exception erro)
            { 
                throw new Exception(erro.Message);
            }
            finally
            {
                // The reader is closed in every case, including when the procedure call throws.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
        }

        /// <summary>
        /// Salva os dados do usuário para futura utilização.
        /// </summary>
        public void Salvar()
        {
            try
            {
                clsAcessoDados ad = new clsAcessoDados();

                ad._ixvivexAddParametro("@nu_cnpj", System.Data.SqlDbType.Char, this.NuCnpj);
                ad._ixvivexAddParametro("@nu_cpfUsuario", System.Data.SqlDbType.Char, this.NuCpfUsuario);
                ad._ixvivexAddParametro("@nu_cpfTribunal", System.Data.SqlDbType.Char, this.NuCpfTribunal);
                // The encrypted value is saved, so the database never receives the plain password.
                ad._ixvivexAddParametro("@ds_senha", System.Data.SqlDbType.VarChar, this.dsSenha);
                ad._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_DocGrid_SalvarUsuarioTribunal");
            }
            catch (Exception error)
            { 
                throw new Exception(error.Message);
            }
        }
    }
}
