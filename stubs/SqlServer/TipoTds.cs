// Substituto do SQL Server (para o System.Data.SqlClient do GED sob o Mono): o TYPE_INFO do TDS,
// lido dos parâmetros do cliente e escrito nas colunas e parâmetros de saída da resposta, e a
// conversão dos valores entre o TDS, o .NET e o PostgreSQL.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace GED.Substitutos.SqlServer
{
    public class TipoTds
    {
        #region Constantes

        public const byte Nulo = 0x1F, Int1 = 0x30, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, Int8 = 0x7F;
        public const byte DataHora4 = 0x3A, Real4 = 0x3B, Dinheiro = 0x3C, DataHora = 0x3D, Real8 = 0x3E, Dinheiro4 = 0x7A;
        public const byte Guid = 0x24, IntN = 0x26, BitN = 0x68, RealN = 0x6D, DinheiroN = 0x6E, DataHoraN = 0x6F;
        public const byte DecimalN = 0x6A, NumericN = 0x6C, Data = 0x28, Hora = 0x29, DataHora2 = 0x2A, DataHoraFuso = 0x2B;
        public const byte VarBinary = 0xA5, VarChar = 0xA7, Binary = 0xAD, Char = 0xAF, NVarChar = 0xE7, NChar = 0xEF;
        public const byte Image = 0x22, Text = 0x23, NText = 0x63;

        /// <summary>Colação SQL_Latin1_General_CP1_CI_AS (página de código 1252), a padrão do servidor.</summary>
        public static readonly byte[] ColacaoPadrao = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public static readonly Encoding Ansi;

        static TipoTds()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(1252);
        }

        private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        #endregion

        #region Descrição

        public byte Tipo;
        public int Tamanho;
        public byte Precisao;
        public byte Escala;
        public byte[] Colacao;

        private static int TamanhoFixo(byte tipo)
        {
            switch (tipo)
            {
                case Nulo: return 0;
                case Int1: case Bit: return 1;
                case Int2: return 2;
                case Int4: case DataHora4: case Real4: case Dinheiro4: return 4;
                case Int8: case Dinheiro: case DataHora: case Real8: return 8;
                default: return -1;
            }
        }

        private static bool TamanhoEmByte(byte tipo)
        {
            return tipo == Guid || tipo == IntN || tipo == BitN || tipo == RealN || tipo == DinheiroN
                || tipo == DataHoraN || tipo == DecimalN || tipo == NumericN;
        }

        private static bool TamanhoEmUShort(byte tipo)
        {
            return tipo == VarBinary || tipo == VarChar || tipo == Binary || tipo == Char || tipo == NVarChar || tipo == NChar;
        }

        private static bool TamanhoLongo(byte tipo)
        {
            return tipo == Image || tipo == Text || tipo == NText;
        }

        private static bool ComEscala(byte tipo)
        {
            return tipo == Hora || tipo == DataHora2 || tipo == DataHoraFuso;
        }

        private bool Ansi8
        {
            get
            {
                return Tipo == VarChar || Tipo == Char || Tipo == Text;
            }
        }

        private bool Unicode
        {
            get
            {
                return Tipo == NVarChar || Tipo == NChar || Tipo == NText;
            }
        }

        private bool Binario
        {
            get
            {
                return Tipo == VarBinary || Tipo == Binary || Tipo == Image;
            }
        }

        /// <summary>Tipos de tamanho máximo (varchar(max), nvarchar(max), varbinary(max)): valor em pedaços (PLP).</summary>
        public bool Plp
        {
            get
            {
                return TamanhoEmUShort(Tipo) && Tamanho == 0xFFFF;
            }
        }

        #endregion

        #region Leitura do cliente

        public static TipoTds Ler(Leitor r)
        {
            var t = new TipoTds { Tipo = r.Byte() };
            int fixo = TamanhoFixo(t.Tipo);
            if (fixo >= 0)
            {
                t.Tamanho = fixo;
            }
            else if (TamanhoEmByte(t.Tipo))
            {
                t.Tamanho = r.Byte();
            }
            else if (TamanhoEmUShort(t.Tipo))
            {
                t.Tamanho = r.UShort();
            }
            else if (TamanhoLongo(t.Tipo))
            {
                t.Tamanho = r.Int();
            }
            else if (ComEscala(t.Tipo))
            {
                t.Escala = r.Byte();
            }
            else if (t.Tipo != Data)
            {
                // Any type code not handled above, such as xml, sql_variant or a table-valued
                // parameter, is rejected here with NotSupportedException, whereas SQL Server
                // accepts those parameter types.
                throw new NotSupportedException("Tipo TDS não suportado: 0x" + t.Tipo.ToString("X2"));
            }
            if (t.Tipo == DecimalN || t.Tipo == NumericN)
            {
                t.Precisao = r.Byte();
                t.Escala = r.Byte();
            }
            if (t.Ansi8 || t.Unicode)
            {
                t.Colacao = r.Bytes(5);
            }
            return t;
        }

        /// <summary>Lê um valor deste tipo; DBNull.Value para nulo.</summary>
        public object LerValor(Leitor r)
        {
            byte[] b;
            int fixo = TamanhoFixo(Tipo);
            if (Tipo == Nulo)
            {
                return DBNull.Value;
            }
            else if (fixo > 0)
            {
                b = r.Bytes(fixo);
            }
            else if (TamanhoEmByte(Tipo) || ComEscala(Tipo) || Tipo == Data)
            {
                int n = r.Byte();
                if (n == 0)
                {
                    return DBNull.Value;
                }
                b = r.Bytes(n);
            }
            else if (Plp)
            {
                ulong total = r.ULong();
                if (total == ulong.MaxValue)
                {
                    return DBNull.Value;
                }
                var partes = new MemoryStream();
                int n;
                while ((n = r.Int()) != 0)
                {
                    partes.Write(r.Bytes(n), 0, n);
                }
                b = partes.ToArray();
            }
            else if (TamanhoEmUShort(Tipo))
            {
                int n = r.UShort();
                if (n == 0xFFFF)
                {
                    return DBNull.Value;
                }
                b = r.Bytes(n);
            }
            else
            {
                int n = r.Int();
                if (n == -1)
                {
                    return DBNull.Value;
                }
                b = r.Bytes(n);
            }
            return Decodificar(b);
        }

        private object Decodificar(byte[] b)
        {
            switch (Tipo)
            {
                case Bit:
                case BitN:
                    return b[0] != 0;
                case Int1:
                case Int2:
                case Int4:
                case Int8:
                case IntN:
                    switch (b.Length)
                    {
                        case 1: return (short)b[0];
                        case 2: return BitConverter.ToInt16(b, 0);
                        case 4: return BitConverter.ToInt32(b, 0);
                        default: return BitConverter.ToInt64(b, 0);
                    }
                case Real4:
                case Real8:
                case RealN:
                    return b.Length == 4 ? (object)BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case Dinheiro:
                case Dinheiro4:
                case DinheiroN:
                    long unidades = b.Length == 4 ? BitConverter.ToInt32(b, 0)
                        : ((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4);
                    return unidades / 10000m;
                case DataHora:
                case DataHora4:
                case DataHoraN:
                    if (b.Length == 4)
                    {
                        return Base1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    }
                    return Base1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToInt32(b, 4) * (100000 / 3.0)));
                case DecimalN:
                case NumericN:
                    var mantissa = new byte[16];
                    Buffer.BlockCopy(b, 1, mantissa, 0, b.Length - 1);
                    return new decimal(BitConverter.ToInt32(mantissa, 0), BitConverter.ToInt32(mantissa, 4), BitConverter.ToInt32(mantissa, 8), b[0] == 0, Escala);
                case Guid:
                    return new System.Guid(b);
                case Data:
                    return DateTime.MinValue.AddDays(Inteiro(b, 0, 3));
                case Hora:
                    return new TimeSpan(Inteiro(b, 0, b.Length) * Potencia10(7 - Escala));
                case DataHora2:
                    return DateTime.MinValue.AddDays(Inteiro(b, b.Length - 3, 3)).AddTicks(Inteiro(b, 0, b.Length - 3) * Potencia10(7 - Escala));
                case DataHoraFuso:
                    var utc = DateTime.MinValue.AddDays(Inteiro(b, b.Length - 5, 3)).AddTicks(Inteiro(b, 0, b.Length - 5) * Potencia10(7 - Escala));
                    var fuso = TimeSpan.FromMinutes(BitConverter.ToInt16(b, b.Length - 2));
                    return new DateTimeOffset(utc + fuso, fuso);
                default:
                    if (Ansi8)
                    {
                        return Ansi.GetString(b);
                    }
                    if (Unicode)
                    {
                        return Encoding.Unicode.GetString(b);
                    }
                    return b;
            }
        }

        private static long Inteiro(byte[] b, int inicio, int tamanho)
        {
            long v = 0;
            for (int i = tamanho - 1; i >= 0; i--)
            {
                v = (v << 8) | b[inicio + i];
            }
            return v;
        }

        private static long Potencia10(int n)
        {
            long v = 1;
            for (int i = 0; i < n; i++)
            {
                v *= 10;
            }
            return v;
        }

        /// <summary>O tipo do parâmetro no PostgreSQL (chamada de função).</summary>
        public NpgsqlDbType TipoPg
        {
            get
            {
                switch (Tipo)
                {
                    case Int1: case Int2: return NpgsqlDbType.Smallint;
                    case Int4: return NpgsqlDbType.Integer;
                    case Int8: return NpgsqlDbType.Bigint;
                    case IntN: return Tamanho <= 2 ? NpgsqlDbType.Smallint : Tamanho == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Bigint;
                    case Bit: case BitN: return NpgsqlDbType.Boolean;
                    case Real4: return NpgsqlDbType.Real;
                    case Real8: return NpgsqlDbType.Double;
                    case RealN: return Tamanho == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                    case Dinheiro: case Dinheiro4: case DinheiroN: case DecimalN: case NumericN: return NpgsqlDbType.Numeric;
                    case DataHora: case DataHora4: case DataHoraN: case DataHora2: return NpgsqlDbType.Timestamp;
                    case Data: return NpgsqlDbType.Date;
                    case Hora: return NpgsqlDbType.Time;
                    case DataHoraFuso: return NpgsqlDbType.TimestampTz;
                    case Guid: return NpgsqlDbType.Uuid;
                    case Nulo: return NpgsqlDbType.Unknown;
                    default: return Binario ? NpgsqlDbType.Bytea : NpgsqlDbType.Text;
                }
            }
        }

        /// <summary>O valor como texto do PostgreSQL, para parâmetros de tipo a inferir (texto SQL).</summary>
        public static object TextoPg(object valor)
        {
            if (valor is DBNull)
            {
                return valor;
            }
            if (valor is bool)
            {
                return (bool)valor ? "true" : "false";
            }
            if (valor is DateTime)
            {
                return ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            }
            if (valor is byte[])
            {
                return "\\x" + Convert.ToHexString((byte[])valor);
            }
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Escrita da resposta

        /// <summary>O tipo TDS de uma coluna de resultado do PostgreSQL.</summary>
        public static TipoTds DaColuna(Type tipo, List<object[]> linhas, int indice)
        {
            // Column metadata here comes from the .NET type of each result value rather than from
            // a declared column type, as SQL Server reports it. Widths are therefore fixed per
            // type: integers and floats always go out as the nullable N types of that size, and
            // byte[] always goes out as varbinary(max).
            if (tipo == typeof(int)) return new TipoTds { Tipo = IntN, Tamanho = 4 };
            if (tipo == typeof(long)) return new TipoTds { Tipo = IntN, Tamanho = 8 };
            if (tipo == typeof(short)) return new TipoTds { Tipo = IntN, Tamanho = 2 };
            if (tipo == typeof(bool)) return new TipoTds { Tipo = BitN, Tamanho = 1 };
            if (tipo == typeof(float)) return new TipoTds { Tipo = RealN, Tamanho = 4 };
            if (tipo == typeof(double)) return new TipoTds { Tipo = RealN, Tamanho = 8 };
            if (tipo == typeof(System.Guid)) return new TipoTds { Tipo = Guid, Tamanho = 16 };
            if (tipo == typeof(byte[])) return new TipoTds { Tipo = VarBinary, Tamanho = 0xFFFF };
            if (tipo == typeof(DateTime) || tipo == typeof(DateOnly))
            {
                // timestamp e date vão como datetime (o SqlClient do Mono lê o tipo date do TDS como texto).
                return new TipoTds { Tipo = DataHoraN, Tamanho = 8 };
            }
            if (tipo == typeof(decimal))
            {
                // numeric sem escala fixa: a maior escala dos valores da coluna.
                byte escala = 0;
                foreach (object[] linha in linhas)
                {
                    if (linha[indice] is decimal)
                    {
                        escala = Math.Max(escala, (byte)((decimal.GetBits((decimal)linha[indice])[3] >> 16) & 0xFF));
                    }
                }
                // Precision is always 38, with a 17-byte value, where SQL Server reports the
                // column's declared precision and scale. For example, values 1.5 and 2.125 in the
                // column give numeric(38,3).
                return new TipoTds { Tipo = NumericN, Tamanho = 17, Precisao = 38, Escala = escala };
            }
            // Any other .NET type, including string, TimeSpan and DateTimeOffset, goes out as
            // nvarchar(max) text with the default collation. Time and datetimeoffset values
            // therefore reach the client as text, unlike SQL Server, which describes such columns
            // with their own types.
            return new TipoTds { Tipo = NVarChar, Tamanho = 0xFFFF, Colacao = ColacaoPadrao };
        }

        public void EscreverTipo(Resposta w)
        {
            w.Byte(Tipo);
            if (TamanhoEmByte(Tipo))
            {
                w.Byte((byte)Tamanho);
            }
            else if (TamanhoEmUShort(Tipo))
            {
                w.UShort(Tamanho);
            }
            else if (TamanhoLongo(Tipo))
            {
                w.Int(Tamanho);
            }
            else if (ComEscala(Tipo))
            {
                w.Byte(Escala);
            }
            if (Tipo == DecimalN || Tipo == NumericN)
            {
                w.Byte(Precisao);
                w.Byte(Escala);
            }
            if (Ansi8 || Unicode)
            {
                // When no collation was read for this type, the fixed default is written, while
                // SQL Server writes each column's own collation.
                w.Bytes(Colacao ?? ColacaoPadrao);
            }
        }

        public void EscreverValor(Resposta w, object valor)
        {
            bool nulo = valor == null || valor is DBNull;
            if (TamanhoEmByte(Tipo) || ComEscala(Tipo) || Tipo == Data)
            {
                if (nulo)
                {
                    w.Byte(0);
                    return;
                }
                byte[] b = Codificar(valor);
                w.Byte((byte)b.Length);
                w.Bytes(b);
            }
            else if (Plp)
            {
                if (nulo)
                {
                    w.Long(-1);
                    return;
                }
                byte[] b = Codificar(valor);
                w.Long(b.Length);
                if (b.Length > 0)
                {
                    w.Int(b.Length);
                    w.Bytes(b);
                }
                w.Int(0);
            }
            else if (TamanhoEmUShort(Tipo))
            {
                if (nulo)
                {
                    w.UShort(0xFFFF);
                    return;
                }
                byte[] b = Codificar(valor);
                if (b.Length > Tamanho)
                {
                    Array.Resize(ref b, Tamanho);
                }
                w.UShort(b.Length);
                w.Bytes(b);
            }
            else if (TamanhoFixo(Tipo) > 0)
            {
                w.Bytes(Codificar(nulo ? 0 : valor));
            }
            else
            {
                throw new NotSupportedException("Tipo TDS não suportado na resposta: 0x" + Tipo.ToString("X2"));
            }
        }

        private byte[] Codificar(object valor)
        {
            switch (Tipo)
            {
                case Bit:
                case BitN:
                    return new[] { (byte)(Convert.ToBoolean(valor) ? 1 : 0) };
                case Int1:
                case Int2:
                case Int4:
                case Int8:
                case IntN:
                    byte[] inteiro = BitConverter.GetBytes(Convert.ToInt64(valor));
                    Array.Resize(ref inteiro, Tamanho);
                    return inteiro;
                case Real4:
                case Real8:
                case RealN:
                    return Tamanho == 4 ? BitConverter.GetBytes(Convert.ToSingle(valor)) : BitConverter.GetBytes(Convert.ToDouble(valor));
                case Dinheiro:
                case Dinheiro4:
                case DinheiroN:
                    long unidades = (long)Math.Round(Convert.ToDecimal(valor) * 10000m);
                    if (Tamanho == 4)
                    {
                        return BitConverter.GetBytes((int)unidades);
                    }
                    var dinheiro = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes((int)(unidades >> 32)), 0, dinheiro, 0, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes((int)unidades), 0, dinheiro, 4, 4);
                    return dinheiro;
                case DataHora:
                case DataHora4:
                case DataHoraN:
                    DateTime dt = DataHoraDe(valor);
                    int dias = (dt.Date - Base1900).Days;
                    if (Tamanho == 4)
                    {
                        var curta = new byte[4];
                        Buffer.BlockCopy(BitConverter.GetBytes((ushort)dias), 0, curta, 0, 2);
                        Buffer.BlockCopy(BitConverter.GetBytes((ushort)(dt - dt.Date).TotalMinutes), 0, curta, 2, 2);
                        return curta;
                    }
                    // Frações de 1/300 de segundo.
                    long trezentos = (long)Math.Round((dt - dt.Date).Ticks * 3 / 100000.0);
                    if (trezentos >= 25920000)
                    {
                        dias++;
                        trezentos = 0;
                    }
                    var longa = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes(dias), 0, longa, 0, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes((int)trezentos), 0, longa, 4, 4);
                    return longa;
                case DecimalN:
                case NumericN:
                    decimal d = Math.Round(Convert.ToDecimal(valor), Math.Min((int)Escala, 28), MidpointRounding.AwayFromZero);
                    int[] partes = decimal.GetBits(d);
                    int escalaValor = (partes[3] >> 16) & 0xFF;
                    BigInteger m = (uint)partes[0] + ((BigInteger)(uint)partes[1] << 32) + ((BigInteger)(uint)partes[2] << 64);
                    m *= BigInteger.Pow(10, Escala - escalaValor);
                    var numero = new byte[Tamanho];
                    numero[0] = (byte)(partes[3] < 0 ? 0 : 1);
                    byte[] bytesM = m.ToByteArray(true, false);
                    Buffer.BlockCopy(bytesM, 0, numero, 1, Math.Min(bytesM.Length, Tamanho - 1));
                    return numero;
                case Guid:
                    return (valor is System.Guid ? (System.Guid)valor : System.Guid.Parse(valor.ToString())).ToByteArray();
                case Data:
                    return Bytes((DataHoraDe(valor).Date - DateTime.MinValue).Days, 3);
                case Hora:
                    return Bytes(((TimeSpan)valor).Ticks / Potencia10(7 - Escala), TamanhoHora());
                case DataHora2:
                    DateTime dt2 = DataHoraDe(valor);
                    var dataHora2 = new MemoryStream();
                    dataHora2.Write(Bytes((dt2 - dt2.Date).Ticks / Potencia10(7 - Escala), TamanhoHora()));
                    dataHora2.Write(Bytes((dt2.Date - DateTime.MinValue).Days, 3));
                    return dataHora2.ToArray();
                default:
                    if (Binario)
                    {
                        return valor as byte[] ?? Ansi.GetBytes(Texto(valor));
                    }
                    if (Ansi8)
                    {
                        return Ansi.GetBytes(Texto(valor));
                    }
                    if (Unicode)
                    {
                        return Encoding.Unicode.GetBytes(Texto(valor));
                    }
                    throw new NotSupportedException("Tipo TDS não suportado na resposta: 0x" + Tipo.ToString("X2"));
            }
        }

        /// <summary>O Npgsql lê o tipo date como DateOnly.</summary>
        private static DateTime DataHoraDe(object valor)
        {
            return valor is DateOnly ? ((DateOnly)valor).ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(valor);
        }

        private int TamanhoHora()
        {
            return Escala <= 2 ? 3 : Escala <= 4 ? 4 : 5;
        }

        private static byte[] Bytes(long valor, int tamanho)
        {
            byte[] b = BitConverter.GetBytes(valor);
            Array.Resize(ref b, tamanho);
            return b;
        }

        private static string Texto(object valor)
        {
            if (valor is bool)
            {
                return (bool)valor ? "1" : "0";
            }
            if (valor is DateTime)
            {
                return ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
