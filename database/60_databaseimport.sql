-- Importação de bases (Tauro, DataBaseImport): o cadastro das tabelas importadas ([alriRia_Contabilis])
-- com o seu sistema, grupo e ordem de importação, os grupos de cada sistema, os exercícios
-- habilitados para migração, as funções dos procedimentos pd_DataBaseImportWindow_* e, como
-- exemplo, três tabelas importadas com dados da unidade 11222333000181 em 2026.

--#region Tabelas

CREATE TABLE IF NOT EXISTS databaseimport_grupo (
    sq_sistema  integer      NOT NULL,
    sq_grupo    integer      NOT NULL,
    sq_grupopai integer,
    nm_grupo    varchar(100) NOT NULL,
    PRIMARY KEY (sq_sistema, sq_grupo)
);

-- Uma linha por tabela importada; nu_ordem é a ordem de importação (a exclusão vai ao contrário).
CREATE TABLE IF NOT EXISTS databaseimport_tabela (
    table_name varchar(128) PRIMARY KEY,
    sq_sistema integer      NOT NULL,
    sq_grupo   integer,
    nu_ordem   integer      NOT NULL
);

CREATE TABLE IF NOT EXISTS databaseimport_migracao (
    nu_cnpj varchar(14) NOT NULL,
    dt_ano  varchar(4)  NOT NULL,
    PRIMARY KEY (nu_cnpj, dt_ano)
);

--#endregion

--#region Funções

-- Falha quando a tabela não está no cadastro: só as tabelas cadastradas são lidas ou alteradas.
CREATE OR REPLACE FUNCTION fn_databaseimport_tabela(nome varchar) RETURNS varchar AS $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM databaseimport_tabela t WHERE t.table_name = lower(nome)) THEN
        RAISE EXCEPTION 'A tabela % não está cadastrada para importação.', nome;
    END IF;
    RETURN lower(nome);
END
$$ LANGUAGE plpgsql;

-- As colunas da tabela, lidas do catálogo: <colunas><coluna><column_name/><primary_key/></coluna>...</colunas>.
CREATE OR REPLACE FUNCTION fn_databaseimport_esquemaxml(nome varchar) RETURNS text AS $$
    SELECT xmlelement(name colunas, xmlagg(xmlelement(name coluna,
               xmlforest(a.attname AS column_name, CASE WHEN a.attnum = ANY (k.conkey) THEN 1 ELSE 0 END AS primary_key))
               ORDER BY a.attnum))::text
    FROM pg_attribute a
    LEFT JOIN pg_constraint k ON k.conrelid = a.attrelid AND k.contype = 'p'
    WHERE a.attrelid = to_regclass(nome) AND a.attnum > 0 AND NOT a.attisdropped;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION pd_databaseimportwindow_obtergrupotabelas()
RETURNS TABLE (sq_sistema integer, sq_grupo integer, sq_grupopai integer, nm_grupo varchar) AS $$
    -- Os grupos pais vêm antes dos filhos.
    SELECT g.sq_sistema, g.sq_grupo, g.sq_grupopai, g.nm_grupo
    FROM databaseimport_grupo g
    ORDER BY g.sq_grupopai NULLS FIRST, g.sq_sistema, g.sq_grupo;
$$ LANGUAGE sql STABLE;

-- qt_tabelas (o total) é a primeira coluna de todas as linhas; com fl_count vem só uma linha.
CREATE OR REPLACE FUNCTION pd_databaseimportwindow_obtertabelas(fl_count boolean DEFAULT false)
RETURNS TABLE (qt_tabelas integer, table_name varchar, table_schema_xml text, sq_sistema integer, sq_grupo integer) AS $$
    SELECT (count(*) OVER ())::integer, t.table_name, fn_databaseimport_esquemaxml(t.table_name), t.sq_sistema, t.sq_grupo
    FROM databaseimport_tabela t
    ORDER BY t.sq_sistema, t.table_name
    LIMIT CASE WHEN coalesce(fl_count, false) THEN 1 END;
$$ LANGUAGE sql STABLE;

-- As tabelas das quais nm_tabela depende (chaves estrangeiras), com as colunas da ligação.
CREATE OR REPLACE FUNCTION pd_databaseimportwindow_obtertabela_dependencias(nm_tabela varchar)
RETURNS TABLE (table_name varchar, column_name varchar) AS $$
    SELECT r.relname::varchar, a.attname::varchar
    FROM pg_constraint c
    JOIN pg_class r ON r.oid = c.confrelid
    JOIN pg_attribute a ON a.attrelid = c.conrelid AND a.attnum = ANY (c.conkey)
    WHERE c.contype = 'f' AND c.conrelid = to_regclass(fn_databaseimport_tabela(nm_tabela))
    ORDER BY r.relname, a.attnum;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION pd_databaseimportwindow_obterordemtabelas(orderby varchar DEFAULT NULL)
RETURNS TABLE (table_name varchar, nu_ordem integer) AS $$
    SELECT t.table_name, t.nu_ordem
    FROM databaseimport_tabela t
    ORDER BY CASE WHEN lower(orderby) = 'desc' THEN -t.nu_ordem ELSE t.nu_ordem END;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION pd_databaseimportwindow_excluirtabela(table_name varchar, nu_cnpj varchar, dt_ano varchar)
RETURNS TABLE (linhas_afetadas integer) AS $$
BEGIN
    EXECUTE format('DELETE FROM %I WHERE nu_cnpj = $1 AND dt_ano = $2', fn_databaseimport_tabela(table_name)) USING nu_cnpj, dt_ano;
    GET DIAGNOSTICS linhas_afetadas = ROW_COUNT;
    RETURN NEXT;
END
$$ LANGUAGE plpgsql;

-- As linhas da tabela na unidade e no exercício: as colunas variam com a tabela, por isso vêm num cursor
-- (stubs/SqlServer o lê por inteiro).
CREATE OR REPLACE FUNCTION pd_databaseimportwindow_obterdadosdatabela(table_name varchar, nu_cnpj varchar, dt_ano varchar)
RETURNS refcursor AS $$
DECLARE
    c refcursor;
BEGIN
    OPEN c FOR EXECUTE format('SELECT * FROM %I WHERE nu_cnpj = $1 AND dt_ano = $2', fn_databaseimport_tabela(table_name)) USING nu_cnpj, dt_ano;
    RETURN c;
END
$$ LANGUAGE plpgsql;

-- Um registro do XML de importação (<DocumentElement><tabela><coluna>valor</coluna>...</tabela></DocumentElement>):
-- cada valor é convertido ao tipo da sua coluna.
CREATE OR REPLACE FUNCTION pd_databaseimportwindow_importarregistro(table_name varchar, ds_xml text) RETURNS void AS $$
DECLARE
    registro jsonb;
BEGIN
    SELECT jsonb_object_agg(x.nome, x.valor) INTO registro
    FROM xmltable('/*/*/*' PASSING CAST(ds_xml AS xml) COLUMNS nome text PATH 'local-name()', valor text PATH 'text()') x;
    EXECUTE format('INSERT INTO %1$I SELECT * FROM jsonb_populate_record(NULL::%1$I, $1)', fn_databaseimport_tabela(table_name)) USING registro;
END
$$ LANGUAGE plpgsql;

-- O CREATE TABLE da tabela ("dbo.nome"), montado do catálogo.
CREATE OR REPLACE FUNCTION pd_databaseimportwindow_gerarscriptcreatetable(table_name varchar) RETURNS text AS $$
    SELECT 'CREATE TABLE ' || pd_databaseimportwindow_gerarscriptcreatetable.table_name || ' (' || E'\n'
        || string_agg('    ' || a.attname || ' ' || format_type(a.atttypid, a.atttypmod) || CASE WHEN a.attnotnull THEN ' NOT NULL' ELSE ' NULL' END, E',\n' ORDER BY a.attnum)
        || coalesce((SELECT E',\n    CONSTRAINT ' || k.conname || ' ' || pg_get_constraintdef(k.oid) FROM pg_constraint k WHERE k.conrelid = a.attrelid AND k.contype = 'p'), '')
        || E'\n);\n'
    FROM pg_attribute a
    WHERE a.attrelid = to_regclass(fn_databaseimport_tabela(split_part(pd_databaseimportwindow_gerarscriptcreatetable.table_name, '.', 2)))
      AND a.attnum > 0 AND NOT a.attisdropped
    GROUP BY a.attrelid;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION pd_databaseimportwindow_verificarseestahabilitadoparamigracao(nu_cnpj varchar, dt_ano varchar) RETURNS integer AS $$
    SELECT count(*)::integer FROM databaseimport_migracao m WHERE m.nu_cnpj = $1 AND m.dt_ano = $2;
$$ LANGUAGE sql STABLE;

--#endregion

--#region Tabelas importadas de exemplo e dados da primeira execução

CREATE TABLE IF NOT EXISTS credor (
    nu_cnpj      varchar(14)  NOT NULL,
    dt_ano       varchar(4)   NOT NULL,
    cd_credor    varchar(10)  NOT NULL,
    nm_credor    varchar(100) NOT NULL,
    nu_documento varchar(14),
    PRIMARY KEY (nu_cnpj, dt_ano, cd_credor)
);

CREATE TABLE IF NOT EXISTS empenho (
    nu_cnpj      varchar(14)  NOT NULL,
    dt_ano       varchar(4)   NOT NULL,
    nu_empenho   varchar(10)  NOT NULL,
    cd_credor    varchar(10)  NOT NULL,
    dt_empenho   date,
    vl_empenho   varchar(20),
    ds_historico varchar(200),
    PRIMARY KEY (nu_cnpj, dt_ano, nu_empenho),
    FOREIGN KEY (nu_cnpj, dt_ano, cd_credor) REFERENCES credor (nu_cnpj, dt_ano, cd_credor)
);

CREATE TABLE IF NOT EXISTS material (
    nu_cnpj     varchar(14)  NOT NULL,
    dt_ano      varchar(4)   NOT NULL,
    cd_material varchar(10)  NOT NULL,
    ds_material varchar(100) NOT NULL,
    PRIMARY KEY (nu_cnpj, dt_ano, cd_material)
);

INSERT INTO databaseimport_grupo (sq_sistema, sq_grupo, sq_grupopai, nm_grupo) VALUES
    (2, 1, NULL, 'Cadastros'),
    (2, 2, 1, 'Credores'),
    (2, 3, NULL, 'Execução Orçamentária')
ON CONFLICT DO NOTHING;

-- O material, do Almoxarifado (3), não tem grupo: fica direto sob o sistema.
INSERT INTO databaseimport_tabela (table_name, sq_sistema, sq_grupo, nu_ordem) VALUES
    ('credor', 2, 2, 1),
    ('empenho', 2, 3, 2),
    ('material', 3, NULL, 3)
ON CONFLICT DO NOTHING;

INSERT INTO databaseimport_migracao (nu_cnpj, dt_ano) VALUES ('11222333000181', '2026') ON CONFLICT DO NOTHING;

INSERT INTO credor (nu_cnpj, dt_ano, cd_credor, nm_credor, nu_documento) VALUES
    ('11222333000181', '2026', '001', 'Papelaria Central Ltda', '12345678000190'),
    ('11222333000181', '2026', '002', 'Construtora Sertão S.A.', '98765432000110'),
    ('11222333000181', '2026', '003', 'José da Silva', '12345678909')
ON CONFLICT DO NOTHING;

INSERT INTO empenho (nu_cnpj, dt_ano, nu_empenho, cd_credor, dt_empenho, vl_empenho, ds_historico) VALUES
    ('11222333000181', '2026', '1', '001', '2026-01-15', '1250.00', 'Material de expediente'),
    ('11222333000181', '2026', '2', '002', '2026-02-03', '48900.00', 'Reforma da escola municipal'),
    ('11222333000181', '2026', '3', '003', '2026-02-20', '800.00', 'Serviço de pintura'),
    ('11222333000181', '2026', '4', '001', '2026-03-10', '310.50', 'Papel A4')
ON CONFLICT DO NOTHING;

INSERT INTO material (nu_cnpj, dt_ano, cd_material, ds_material) VALUES
    ('11222333000181', '2026', 'M01', 'Papel A4'),
    ('11222333000181', '2026', 'M02', 'Caneta azul')
ON CONFLICT DO NOTHING;

--#endregion
