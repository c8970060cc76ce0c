/*
 * Round-trips a digital certificate record through the database under a fresh CNPJ. Saving stores
 * the password encrypted, and loading by CNPJ gives back the same file bytes, the same validity
 * and the decrypted password. A second save by the same instance leaves the password unchanged,
 * and a CNPJ never saved loads with a null file and password.
 */
using System;
using _ixvivex.Funcoes;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class CertificadoDigitalTests
    {
        [Fact]
        public void SalvaComSenhaCifradaECarregaDecifrada()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            byte[] arquivo = { 0x30, 0x82, 0x01, 0x00, 0xFF, 0x7F };
            DateTime validade = new DateTime(2030, 5, 17, 10, 30, 0);

            CertificadoDigital certificado = new CertificadoDigital { NuCnpj = cnpj, ImCertificado = arquivo, DtValidade = validade, DsSenha = "senha secreta" };
            certificado.Salvar();

            // The column is read straight from the table, not through CertificadoDigital, so the
            // checks see the value actually written; decrypting it with clsCriptografia must give
            // back the plain text.
            string gravada = (string)BancoDeTeste.Escalar("SELECT ds_senha FROM certificado_digital WHERE nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj);
            Assert.NotEqual("senha secreta", gravada);
            Assert.DoesNotContain("secreta", gravada);
            Assert.Equal("senha secreta", new clsCriptografia()._ixvivexDescriptografa(gravada));

            CertificadoDigital carregado = new CertificadoDigital(cnpj);
            Assert.Equal(arquivo, carregado.ImCertificado);
            Assert.Equal(validade, carregado.DtValidade);
            Assert.Equal("senha secreta", carregado.DsSenha);

            // Gravado de novo pela mesma instância, a senha continua a mesma.
            certificado.Salvar();
            Assert.Equal("senha secreta", certificado.DsSenha);
            Assert.Equal("senha secreta", new CertificadoDigital(cnpj).DsSenha);

            // A fresh CNPJ has no row, so loading it must leave the fields null and not fail.
            CertificadoDigital inexistente = new CertificadoDigital(BancoDeTeste.NovoCnpj());
            Assert.Null(inexistente.ImCertificado);
            Assert.Null(inexistente.DsSenha);
        }
    }
}
