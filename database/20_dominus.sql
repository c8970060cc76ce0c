-- Dominus: sistemas (versão publicada e FTP de atualização), usuários e o acesso deles às
-- unidades gestoras. Chamado por _ixvivex.Dominus.Sistema.getVersaoInternet, Login e UGBox.
--
-- Mesmas convenções de 10_ged.sql: uma função por procedure, nome em minúsculas, parâmetros com
-- os nomes do código (sem @, em minúsculas); ReturnValue é "RETURNS integer"; linhas são
-- "RETURNS TABLE" com as colunas que os chamadores leem.

-- ---------------------------------------------------------------------------------------------
-- Tabelas
-- ---------------------------------------------------------------------------------------------

CREATE TABLE IF NOT EXISTS sistema (
    sq_sistema      integer PRIMARY KEY,
    sg_sistema      varchar NOT NULL,
    nm_sistema      varchar,
    nr_versao       integer NOT NULL DEFAULT 0,
    ds_ftpservidor  varchar,
    ds_ftpusuario   varchar,
    -- Cifrada por _ixvivex.Funcoes.clsCriptografia.
    ds_ftpsenha     varchar
);

CREATE TABLE IF NOT EXISTS grupo_empresa (
    sq_grupoempresa  integer PRIMARY KEY,
    nm_grupoempresa  varchar NOT NULL
);

CREATE TABLE IF NOT EXISTS perfil (
    sq_perfil  integer PRIMARY KEY,
    nm_perfil  varchar NOT NULL
);

CREATE TABLE IF NOT EXISTS usuario (
    nu_cpf           varchar PRIMARY KEY,
    nm_usuario       varchar NOT NULL,
    -- fn_hashsenha(nu_cpf, senha): a senha nunca é gravada em texto claro.
    ds_senha         varchar NOT NULL,
    sq_grupoempresa  integer NOT NULL REFERENCES grupo_empresa
);

-- Acesso do usuário a um sistema, com o seu perfil nele.
CREATE TABLE IF NOT EXISTS usuario_sistema (
    nu_cpf      varchar NOT NULL REFERENCES usuario,
    sq_sistema  integer NOT NULL REFERENCES sistema,
    sq_perfil   integer NOT NULL REFERENCES perfil,
    fl_root     boolean NOT NULL DEFAULT false,
    PRIMARY KEY (nu_cpf, sq_sistema)
);

-- A unidade gestora (10_ged.sql) ganha a UF e o grupo de empresas: os usuários de um grupo veem
-- as unidades do grupo.
ALTER TABLE unid_gestora ADD COLUMN IF NOT EXISTS sg_uf varchar;
ALTER TABLE unid_gestora ADD COLUMN IF NOT EXISTS sq_grupoempresa integer REFERENCES grupo_empresa;

-- Exercícios abertos de cada unidade em cada sistema.
CREATE TABLE IF NOT EXISTS unid_gestora_exercicio (
    nu_cnpj     varchar NOT NULL REFERENCES unid_gestora,
    sq_sistema  integer NOT NULL REFERENCES sistema,
    dt_ano      integer NOT NULL,
    PRIMARY KEY (nu_cnpj, sq_sistema, dt_ano)
);

-- ---------------------------------------------------------------------------------------------
-- Senhas
-- ---------------------------------------------------------------------------------------------

-- SHA-256 (hexadecimal) da senha com o CPF à frente.
CREATE OR REPLACE FUNCTION fn_hashsenha(nu_cpf varchar, ds_senha varchar)
RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
    SELECT encode(sha256(convert_to(fn_hashsenha.nu_cpf || ':' || fn_hashsenha.ds_senha, 'UTF8')), 'hex');
$$;

-- ---------------------------------------------------------------------------------------------
-- Sistema.getVersaoInternet
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION pd_sistema_obterversao(sq_sistema integer)
RETURNS TABLE (nr_versao integer, ds_ftpservidor varchar, ds_ftpusuario varchar, ds_ftpsenha varchar)
LANGUAGE sql AS $$
    SELECT s.nr_versao, s.ds_ftpservidor, s.ds_ftpusuario, s.ds_ftpsenha
    FROM sistema s
    WHERE s.sq_sistema = pd_sistema_obterversao.sq_sistema;
$$;

-- ---------------------------------------------------------------------------------------------
-- Login
-- ---------------------------------------------------------------------------------------------

-- Uma linha quando CPF e senha conferem e o usuário tem acesso ao sistema; nenhuma senão.
CREATE OR REPLACE FUNCTION pd_usuario_autenticar(nu_cpf varchar, ds_senha varchar, sq_sistema integer)
RETURNS TABLE (nm_usuario varchar, nm_perfil varchar, sq_grupoempresa integer, nm_grupoempresa varchar, fl_root boolean)
LANGUAGE sql AS $$
    SELECT u.nm_usuario, p.nm_perfil, g.sq_grupoempresa, g.nm_grupoempresa, us.fl_root
    FROM usuario u
    JOIN usuario_sistema us ON us.nu_cpf = u.nu_cpf AND us.sq_sistema = pd_usuario_autenticar.sq_sistema
    JOIN perfil p ON p.sq_perfil = us.sq_perfil
    JOIN grupo_empresa g ON g.sq_grupoempresa = u.sq_grupoempresa
    WHERE u.nu_cpf = pd_usuario_autenticar.nu_cpf
      AND u.ds_senha = fn_hashsenha(pd_usuario_autenticar.nu_cpf, pd_usuario_autenticar.ds_senha);
$$;

-- Devolve 1 quando a senha foi trocada e 0 quando a senha atual não confere.
CREATE OR REPLACE FUNCTION pd_usuario_alterarsenha(nu_cpf varchar, ds_senha varchar, ds_novasenha varchar)
RETURNS integer LANGUAGE sql AS $$
    WITH alterado AS (
        UPDATE usuario u
        SET ds_senha = fn_hashsenha(pd_usuario_alterarsenha.nu_cpf, pd_usuario_alterarsenha.ds_novasenha)
        WHERE u.nu_cpf = pd_usuario_alterarsenha.nu_cpf
          AND u.ds_senha = fn_hashsenha(pd_usuario_alterarsenha.nu_cpf, pd_usuario_alterarsenha.ds_senha)
        RETURNING 1
    )
    SELECT count(*)::integer FROM alterado;
$$;

-- ---------------------------------------------------------------------------------------------
-- UGBox
-- ---------------------------------------------------------------------------------------------

-- Uma linha por unidade gestora do grupo do usuário e exercício aberto no sistema.
CREATE OR REPLACE FUNCTION pd_ugbox_obterunidadesgestoras(nu_cpf varchar, sq_sistema integer)
RETURNS TABLE (sg_uf varchar, nu_cnpj varchar, nm_unidgestora varchar, dt_ano integer)
LANGUAGE sql AS $$
    SELECT ug.sg_uf, ug.nu_cnpj, ug.nm_unidgestora, e.dt_ano
    FROM usuario u
    JOIN unid_gestora ug ON ug.sq_grupoempresa = u.sq_grupoempresa
    JOIN unid_gestora_exercicio e ON e.nu_cnpj = ug.nu_cnpj AND e.sq_sistema = pd_ugbox_obterunidadesgestoras.sq_sistema
    WHERE u.nu_cpf = pd_ugbox_obterunidadesgestoras.nu_cpf
    ORDER BY ug.sg_uf, ug.nm_unidgestora, e.dt_ano DESC;
$$;
