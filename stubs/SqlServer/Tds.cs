// Substituto do SQL Server (para o System.Data.SqlClient do GED sob o Mono): pacotes TDS, leitura
// das mensagens do cliente e escrita dos tokens da resposta.

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GED.Substitutos.SqlServer
{
    #region Pacotes

    /// <summary>Uma mensagem do cliente: um ou mais pacotes TDS até o de fim de mensagem.</summary>
    public class Mensagem
    {
        public const byte Lote = 1, Rpc = 3, Resultado = 4, Atencao = 6, Transacao = 14, Login7 = 16, PreLogin = 18;

        public byte Tipo;
        public byte Status;
        public byte[] Dados;

        /// <summary>Bit RESETCONNECTION do primeiro pacote (conexão reaproveitada do pool).</summary>
        public bool ReiniciarConexao
        {
            get
            {
                // Both reset bits are treated alike. Even a reset that asks to keep the open
                // transaction has it rolled back by Sessao.Reiniciar, which SQL Server would not
                // do.
                return (Status & 0x18) != 0;
            }
        }

        /// <summary>Lê a próxima mensagem; null quando o cliente fecha a conexão.</summary>
        public static Mensagem Ler(Stream fluxo)
        {
            var dados = new MemoryStream();
            Mensagem mensagem = null;
            while (true)
            {
                byte[] cabecalho = LerExato(fluxo, 8);
                if (cabecalho == null)
                {
                    return null;
                }
                int tamanho = (cabecalho[2] << 8) | cabecalho[3];
                byte[] corpo = LerExato(fluxo, tamanho - 8);
                if (corpo == null)
                {
                    return null;
                }
                if (mensagem == null)
                {
                    mensagem = new Mensagem { Tipo = cabecalho[0], Status = cabecalho[1] };
                }
                dados.Write(corpo, 0, corpo.Length);
                if ((cabecalho[1] & 0x01) != 0)
                {
                    break;
                }
            }
            mensagem.Dados = dados.ToArray();
            return mensagem;
        }

        private static byte[] LerExato(Stream fluxo, int tamanho)
        {
            var buffer = new byte[tamanho];
            int lidos = 0;
            while (lidos < tamanho)
            {
                int n = fluxo.Read(buffer, lidos, tamanho - lidos);
                if (n <= 0)
                {
                    return null;
                }
                lidos += n;
            }
            return buffer;
        }

        /// <summary>Manda uma mensagem de resposta (tipo 4) dividida em pacotes do tamanho combinado.</summary>
        public static void Enviar(Stream fluxo, byte[] dados, int tamanhoPacote)
        {
            int maximo = tamanhoPacote - 8;
            int posicao = 0;
            byte numero = 1;
            do
            {
                int parte = Math.Min(maximo, dados.Length - posicao);
                bool ultimo = posicao + parte >= dados.Length;
                var pacote = new byte[parte + 8];
                pacote[0] = Resultado;
                pacote[1] = (byte)(ultimo ? 0x01 : 0x00);
                pacote[2] = (byte)((parte + 8) >> 8);
                pacote[3] = (byte)(parte + 8);
                pacote[5] = 51;
                pacote[6] = numero++;
                Buffer.BlockCopy(dados, posicao, pacote, 8, parte);
                fluxo.Write(pacote, 0, pacote.Length);
                posicao += parte;
            }
            while (posicao < dados.Length);
            fluxo.Flush();
        }
    }

    #endregion

    #region Leitura

    /// <summary>Lê os campos (little-endian) de uma mensagem do cliente.</summary>
    public class Leitor
    {
        private readonly byte[] dados;
        public int Posicao;

        public Leitor(byte[] dados)
        {
            this.dados = dados;
        }

        public bool Fim
        {
            get
            {
                return Posicao >= dados.Length;
            }
        }

        public byte Espiar()
        {
            return dados[Posicao];
        }

        public byte Byte()
        {
            return dados[Posicao++];
        }

        public ushort UShort()
        {
            ushort v = BitConverter.ToUInt16(dados, Posicao);
            Posicao += 2;
            return v;
        }

        public int Int()
        {
            int v = BitConverter.ToInt32(dados, Posicao);
            Posicao += 4;
            return v;
        }

        public ulong ULong()
        {
            ulong v = BitConverter.ToUInt64(dados, Posicao);
            Posicao += 8;
            return v;
        }

        public byte[] Bytes(int tamanho)
        {
            var v = new byte[tamanho];
            Buffer.BlockCopy(dados, Posicao, v, 0, tamanho);
            Posicao += tamanho;
            return v;
        }

        /// <summary>Texto UTF-16 de n caracteres.</summary>
        public string Texto(int caracteres)
        {
            string v = Encoding.Unicode.GetString(dados, Posicao, caracteres * 2);
            Posicao += caracteres * 2;
            return v;
        }

        /// <summary>B_VARCHAR: tamanho em caracteres num byte.</summary>
        public string BVarChar()
        {
            return Texto(Byte());
        }

        /// <summary>Texto do resto da mensagem (lote SQL).</summary>
        public string TextoRestante()
        {
            return Texto((dados.Length - Posicao) / 2);
        }

        /// <summary>Pula o ALL_HEADERS (TDS 7.2+) do começo de lotes, RPCs e pedidos de transação.</summary>
        public void PularCabecalhos()
        {
            int total = BitConverter.ToInt32(dados, Posicao);
            Posicao += total;
        }
    }

    #endregion

    #region Escrita

    /// <summary>Monta os tokens de uma resposta.</summary>
    public class Resposta
    {
        public const byte DoneMais = 0x01, DoneErro = 0x02, DoneContagem = 0x10, DoneAtencao = 0x20;
        public const ushort CmdSelect = 0xC1, CmdUpdate = 0xC5, CmdExecute = 0xE0;

        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] Dados
        {
            get
            {
                return buffer.ToArray();
            }
        }

        public bool Vazia
        {
            get
            {
                return buffer.Length == 0;
            }
        }

        #region Campos

        public void Byte(byte v)
        {
            buffer.WriteByte(v);
        }

        public void Bytes(byte[] v)
        {
            buffer.Write(v, 0, v.Length);
        }

        public void UShort(int v)
        {
            Bytes(BitConverter.GetBytes((ushort)v));
        }

        public void Int(int v)
        {
            Bytes(BitConverter.GetBytes(v));
        }

        public void Long(long v)
        {
            Bytes(BitConverter.GetBytes(v));
        }

        public void BVarChar(string v)
        {
            Byte((byte)v.Length);
            Bytes(Encoding.Unicode.GetBytes(v));
        }

        public void UsVarChar(string v)
        {
            UShort(v.Length);
            Bytes(Encoding.Unicode.GetBytes(v));
        }

        /// <summary>Escreve um token de tamanho variável (tipo, tamanho em 2 bytes, corpo).</summary>
        private void TokenComTamanho(byte token, Action<Resposta> corpo)
        {
            var parte = new Resposta();
            corpo(parte);
            byte[] dados = parte.Dados;
            Byte(token);
            UShort(dados.Length);
            Bytes(dados);
        }

        #endregion

        #region Tokens

        public void EnvChange(byte tipo, string novo, string antigo)
        {
            TokenComTamanho(0xE3, r =>
            {
                r.Byte(tipo);
                r.BVarChar(novo);
                r.BVarChar(antigo);
            });
        }

        public void EnvChangeBinario(byte tipo, byte[] novo, byte[] antigo)
        {
            TokenComTamanho(0xE3, r =>
            {
                r.Byte(tipo);
                r.Byte((byte)novo.Length);
                r.Bytes(novo);
                r.Byte((byte)antigo.Length);
                r.Bytes(antigo);
            });
        }

        public void LoginAck()
        {
            TokenComTamanho(0xAD, r =>
            {
                r.Byte(1);
                r.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                r.BVarChar("Microsoft SQL Server");
                r.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
            });
        }

        public void Erro(int numero, byte classe, string mensagem, string procedimento)
        {
            TokenComTamanho(0xAA, r =>
            {
                r.Int(numero);
                // The state is always 1, the server name is fixed and the line number written
                // below is always 1. SQL Server reports the real state, instance name and line of
                // the failing statement.
                r.Byte(1);
                r.Byte(classe);
                r.UsVarChar(mensagem);
                r.BVarChar("ged-sqlserver");
                r.BVarChar(procedimento ?? "");
                r.Int(1);
            });
        }

        /// <summary>DONE (0xFD), DONEPROC (0xFE) ou DONEINPROC (0xFF).</summary>
        public void Done(byte token, int status, ushort comando, long linhas)
        {
            Byte(token);
            UShort(status);
            UShort(comando);
            Long(linhas);
        }

        public void ReturnStatus(int valor)
        {
            Byte(0x79);
            Int(valor);
        }

        public void ColMetadata(IList<Coluna> colunas)
        {
            Byte(0x81);
            UShort(colunas.Count);
            foreach (Coluna coluna in colunas)
            {
                Int(0);
                // Each column is sent with user type 0 and only the nullable flag set, whatever
                // the PostgreSQL column allows. No table name or other column flags are sent,
                // unlike SQL Server's metadata.
                UShort(0x0001);
                coluna.Tipo.EscreverTipo(this);
                BVarChar(coluna.Nome);
            }
        }

        public void Linha(IList<Coluna> colunas, object[] valores)
        {
            Byte(0xD1);
            for (int i = 0; i < colunas.Count; i++)
            {
                colunas[i].Tipo.EscreverValor(this, valores[colunas[i].Indice]);
            }
        }

        public void ReturnValue(int ordinal, string nome, TipoTds tipo, object valor)
        {
            Byte(0xAC);
            UShort(ordinal);
            BVarChar(nome);
            Byte(0x01);
            Int(0);
            UShort(0);
            tipo.EscreverTipo(this);
            tipo.EscreverValor(this, valor);
        }

        #endregion
    }

    /// <summary>Uma coluna de resultado: nome, tipo TDS e índice na linha do PostgreSQL.</summary>
    public class Coluna
    {
        public string Nome;
        public TipoTds Tipo;
        public int Indice;
    }

    #endregion
}
