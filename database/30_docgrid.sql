-- Documentos do DocGrid (002: DocGridBusinessRules) e o usuário do Tribunal de Contas
-- (UsuarioTribunal): uma função por procedure.
--
-- Um documento é uma linha de docgrid ligada a uma chave (nu_key: a chave que o formulário
-- dono informa, no GED a da pasta) de uma unidade (nu_cnpj), de um sistema e de um formulário.
-- gd_arquivo é o identificador do arquivo no armazenamento seguido da extensão. As palavras lidas
-- pelo OCR ficam em docgrid_palavra. A lixeira (fl_lixeira) é da unidade, do sistema e do
-- formulário: vale para todas as chaves.

ALTER TABLE docgrid ADD COLUMN IF NOT EXISTS nu_key varchar;
ALTER TABLE docgrid ADD COLUMN IF NOT EXISTS sq_sistema integer;
ALTER TABLE docgrid ADD COLUMN IF NOT EXISTS sg_formulario varchar;
ALTER TABLE docgrid ADD COLUMN IF NOT EXISTS nu_cpfusuario varchar;

CREATE TABLE IF NOT EXISTS docgrid_palavra (
    id_docgrid  integer NOT NULL,
    ds_palavra  varchar NOT NULL,
    PRIMARY KEY (id_docgrid, ds_palavra)
);

CREATE TABLE IF NOT EXISTS docgrid_usuariotribunal (
    nu_cnpj         varchar NOT NULL,
    nu_cpfusuario   varchar NOT NULL,
    nu_cpftribunal  varchar,
    ds_senha        varchar,
    PRIMARY KEY (nu_cnpj, nu_cpfusuario)
);

-- ---------------------------------------------------------------------------------------------
-- Documentos de uma chave, inclusão e palavras
-- ---------------------------------------------------------------------------------------------

DROP TYPE IF EXISTS r_docgrid CASCADE;
CREATE TYPE r_docgrid AS (id_docgrid integer, nm_arquivo varchar, gd_arquivo varchar, nu_bytes bigint, nu_paginas integer,
                          dt_inclusao timestamp);

-- Os documentos da chave; na lixeira (fl_lixeira), os da lixeira de todas as chaves.
CREATE OR REPLACE FUNCTION pd_docgrid_obter(nu_cnpj varchar, nu_key varchar, sq_sistema integer, sg_formulario varchar,
                                            fl_lixeira boolean)
RETURNS SETOF r_docgrid LANGUAGE sql AS $$
    SELECT d.id_docgrid, d.nm_arquivo, d.gd_arquivo, d.nu_bytes, d.nu_paginas, d.dt_inclusao
    FROM docgrid d
    WHERE d.nu_cnpj = pd_docgrid_obter.nu_cnpj AND d.sq_sistema = pd_docgrid_obter.sq_sistema
      AND d.sg_formulario = pd_docgrid_obter.sg_formulario AND d.fl_lixeira = pd_docgrid_obter.fl_lixeira
      AND (pd_docgrid_obter.fl_lixeira OR d.nu_key = pd_docgrid_obter.nu_key)
    ORDER BY d.nm_arquivo, d.id_docgrid;
$$;

-- O nome é único entre os documentos da chave fora da lixeira; a pasta é a da chave, se houver.
CREATE OR REPLACE FUNCTION pd_docgrid_inserir(INOUT id_docgrid integer, nu_cnpj varchar, nu_key varchar, sq_sistema integer,
                                              sg_formulario varchar, nu_cpfusuario varchar, nm_arquivo varchar,
                                              gd_arquivo varchar, nu_bytes bigint, nu_paginas integer)
LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM docgrid d WHERE d.nu_cnpj = pd_docgrid_inserir.nu_cnpj AND d.nu_key = pd_docgrid_inserir.nu_key
               AND d.sq_sistema = pd_docgrid_inserir.sq_sistema AND d.sg_formulario = pd_docgrid_inserir.sg_formulario
               AND NOT d.fl_lixeira AND lower(d.nm_arquivo) = lower(pd_docgrid_inserir.nm_arquivo)) THEN
        RAISE EXCEPTION 'Já existe um arquivo com o nome %.', nm_arquivo;
    END IF;
    INSERT INTO docgrid (nu_cnpj, sq_diretorio, nu_key, sq_sistema, sg_formulario, nu_cpfusuario, nm_arquivo, gd_arquivo,
                         nu_bytes, nu_paginas)
    VALUES (nu_cnpj, (SELECT r.sq_diretorio FROM diretorio r WHERE r.nu_cnpj = pd_docgrid_inserir.nu_cnpj
                      AND r.nu_key = pd_docgrid_inserir.nu_key LIMIT 1),
            nu_key, sq_sistema, sg_formulario, nu_cpfusuario, nm_arquivo, gd_arquivo, nu_bytes, nu_paginas)
    RETURNING docgrid.id_docgrid INTO id_docgrid;
END;
$$;

-- As palavras do texto (letras e dígitos, de 3 caracteres ou mais, em minúsculas).
CREATE OR REPLACE FUNCTION pd_docgrid_inserirpalavras(id_docgrid integer, ds_texto varchar)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO docgrid_palavra (id_docgrid, ds_palavra)
    SELECT DISTINCT pd_docgrid_inserirpalavras.id_docgrid, p
    FROM regexp_split_to_table(lower(coalesce(ds_texto, '')), '[^[:alnum:]]+') AS p
    WHERE length(p) >= 3
    ON CONFLICT DO NOTHING;
$$;

-- Autocompletar: as palavras da chave que começam pelo texto e em quantos arquivos estão.
CREATE OR REPLACE FUNCTION pd_docgrid_obterpalavras(nu_cnpj varchar, nu_key varchar, sq_sistema integer,
                                                    sg_formulario varchar, ds_palavra varchar)
RETURNS TABLE (ds_palavra varchar, total_arquivo integer) LANGUAGE sql AS $$
    SELECT p.ds_palavra, count(*)::integer
    FROM docgrid_palavra p
    JOIN docgrid d ON d.id_docgrid = p.id_docgrid
    WHERE d.nu_cnpj = pd_docgrid_obterpalavras.nu_cnpj AND d.nu_key = pd_docgrid_obterpalavras.nu_key
      AND d.sq_sistema = pd_docgrid_obterpalavras.sq_sistema AND d.sg_formulario = pd_docgrid_obterpalavras.sg_formulario
      AND NOT d.fl_lixeira AND p.ds_palavra LIKE lower(pd_docgrid_obterpalavras.ds_palavra) || '%'
    GROUP BY p.ds_palavra
    ORDER BY count(*) DESC, p.ds_palavra
    LIMIT 20;
$$;

-- Os documentos da chave que têm, para cada palavra do texto, uma palavra que começa por ela.
CREATE OR REPLACE FUNCTION pd_docgrid_pesquisarpalavra(nu_cnpj varchar, nu_key varchar, sq_sistema integer,
                                                       sg_formulario varchar, ds_palavra varchar)
RETURNS SETOF r_docgrid LANGUAGE sql AS $$
    SELECT d.* FROM pd_docgrid_obter(nu_cnpj, nu_key, sq_sistema, sg_formulario, false) d
    WHERE NOT EXISTS (SELECT 1 FROM regexp_split_to_table(lower(pd_docgrid_pesquisarpalavra.ds_palavra), '[^[:alnum:]]+') t
                      WHERE t <> '' AND NOT EXISTS (SELECT 1 FROM docgrid_palavra p
                                                    WHERE p.id_docgrid = d.id_docgrid AND p.ds_palavra LIKE t || '%'));
$$;

-- ---------------------------------------------------------------------------------------------
-- Renomear, copiar e recortar
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION pd_docgrid_renomear(id_docgrid integer, nm_arquivo varchar)
RETURNS void LANGUAGE sql AS $$
    UPDATE docgrid d SET nm_arquivo = pd_docgrid_renomear.nm_arquivo WHERE d.id_docgrid = pd_docgrid_renomear.id_docgrid;
$$;

-- Copia o documento (e as suas palavras) para a chave, ou o move para ela (fl_recortar). A cópia
-- usa o mesmo arquivo do armazenamento.
CREATE OR REPLACE FUNCTION pd_docgrid_copiar(id_docgrid integer, nu_key varchar, nu_cpfusuario varchar, fl_recortar boolean)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_sq integer;
    v_novo integer;
BEGIN
    SELECT r.sq_diretorio INTO v_sq FROM docgrid d JOIN diretorio r ON r.nu_cnpj = d.nu_cnpj AND r.nu_key = pd_docgrid_copiar.nu_key
    WHERE d.id_docgrid = pd_docgrid_copiar.id_docgrid LIMIT 1;
    IF fl_recortar THEN
        UPDATE docgrid d SET nu_key = pd_docgrid_copiar.nu_key, sq_diretorio = v_sq WHERE d.id_docgrid = pd_docgrid_copiar.id_docgrid;
    ELSE
        INSERT INTO docgrid (nu_cnpj, sq_diretorio, nu_key, sq_sistema, sg_formulario, nu_cpfusuario, nm_arquivo, gd_arquivo,
                             nu_bytes, nu_paginas)
        SELECT d.nu_cnpj, v_sq, pd_docgrid_copiar.nu_key, d.sq_sistema, d.sg_formulario, pd_docgrid_copiar.nu_cpfusuario,
               d.nm_arquivo, d.gd_arquivo, d.nu_bytes, d.nu_paginas
        FROM docgrid d WHERE d.id_docgrid = pd_docgrid_copiar.id_docgrid
        RETURNING docgrid.id_docgrid INTO v_novo;
        INSERT INTO docgrid_palavra (id_docgrid, ds_palavra)
        SELECT v_novo, p.ds_palavra FROM docgrid_palavra p WHERE p.id_docgrid = pd_docgrid_copiar.id_docgrid;
    END IF;
END;
$$;

-- ---------------------------------------------------------------------------------------------
-- Exclusão e lixeira
-- ---------------------------------------------------------------------------------------------

-- Apaga de vez os documentos e o que está ligado a eles (palavras e indexação).
CREATE OR REPLACE FUNCTION fn_docgrid_apagar(p_ids integer[])
RETURNS void LANGUAGE sql AS $$
    DELETE FROM docgrid_palavra p WHERE p.id_docgrid = ANY (p_ids);
    DELETE FROM indexacao i WHERE i.id_docgrid = ANY (p_ids);
    DELETE FROM docgrid d WHERE d.id_docgrid = ANY (p_ids);
$$;

CREATE OR REPLACE FUNCTION pd_docgrid_excluir(id_docgrid integer)
RETURNS void LANGUAGE sql AS $$
    SELECT fn_docgrid_apagar(ARRAY[pd_docgrid_excluir.id_docgrid]);
$$;

CREATE OR REPLACE FUNCTION pd_docgrid_excluirchave(nu_cnpj varchar, nu_key varchar, sq_sistema integer, sg_formulario varchar)
RETURNS void LANGUAGE sql AS $$
    SELECT fn_docgrid_apagar(array_agg(d.id_docgrid)) FROM docgrid d
    WHERE d.nu_cnpj = pd_docgrid_excluirchave.nu_cnpj AND d.nu_key = pd_docgrid_excluirchave.nu_key
      AND d.sq_sistema = pd_docgrid_excluirchave.sq_sistema AND d.sg_formulario = pd_docgrid_excluirchave.sg_formulario;
$$;

-- Põe na lixeira (fl_lixeira) ou tira dela: um documento (id_docgrid), os da chave (nu_key) ou,
-- sem os dois, todos os da lixeira.
CREATE OR REPLACE FUNCTION pd_docgrid_lixeira(nu_cnpj varchar, sq_sistema integer, sg_formulario varchar, fl_lixeira boolean,
                                              id_docgrid integer DEFAULT NULL, nu_key varchar DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
    UPDATE docgrid d SET fl_lixeira = pd_docgrid_lixeira.fl_lixeira
    WHERE d.nu_cnpj = pd_docgrid_lixeira.nu_cnpj AND d.sq_sistema = pd_docgrid_lixeira.sq_sistema
      AND d.sg_formulario = pd_docgrid_lixeira.sg_formulario AND d.fl_lixeira <> pd_docgrid_lixeira.fl_lixeira
      AND (pd_docgrid_lixeira.id_docgrid IS NULL OR d.id_docgrid = pd_docgrid_lixeira.id_docgrid)
      AND (pd_docgrid_lixeira.nu_key IS NULL OR d.nu_key = pd_docgrid_lixeira.nu_key);
$$;

-- Apaga os documentos da lixeira e devolve os arquivos do armazenamento que nenhum outro
-- documento usa (os que podem ser apagados de lá).
CREATE OR REPLACE FUNCTION pd_docgrid_esvaziarlixeira(nu_cnpj varchar, sq_sistema integer, sg_formulario varchar)
RETURNS TABLE (gd_arquivo varchar) LANGUAGE plpgsql AS $$
DECLARE
    v_ids integer[];
BEGIN
    SELECT array_agg(d.id_docgrid) INTO v_ids FROM docgrid d
    WHERE d.nu_cnpj = pd_docgrid_esvaziarlixeira.nu_cnpj AND d.sq_sistema = pd_docgrid_esvaziarlixeira.sq_sistema
      AND d.sg_formulario = pd_docgrid_esvaziarlixeira.sg_formulario AND d.fl_lixeira;
    RETURN QUERY SELECT DISTINCT d.gd_arquivo FROM docgrid d
    WHERE d.id_docgrid = ANY (v_ids)
      AND NOT EXISTS (SELECT 1 FROM docgrid o WHERE o.gd_arquivo = d.gd_arquivo AND NOT o.id_docgrid = ANY (v_ids));
    PERFORM fn_docgrid_apagar(v_ids);
END;
$$;

-- ---------------------------------------------------------------------------------------------
-- Filtro do GED e UF da unidade
-- ---------------------------------------------------------------------------------------------

-- Os documentos da pasta indexados no grupo que atendem a todas as condições de ds_filtro (o
-- JSON do frmFiltro: [{"sq_atributo": n, "ds_valor": "texto"}, ...]), o texto contido no valor
-- indexado ou no nome do subatributo escolhido (sem diferença de maiúsculas).
CREATE OR REPLACE FUNCTION pd_docgrid_filtrarged(nu_cnpj varchar, id_grupo integer, sq_diretorio integer, ds_filtro varchar)
RETURNS SETOF r_docgrid LANGUAGE sql AS $$
    SELECT d.id_docgrid, d.nm_arquivo, d.gd_arquivo, d.nu_bytes, d.nu_paginas, d.dt_inclusao
    FROM docgrid d
    WHERE d.nu_cnpj = pd_docgrid_filtrarged.nu_cnpj AND d.sq_diretorio = pd_docgrid_filtrarged.sq_diretorio AND NOT d.fl_lixeira
      AND EXISTS (SELECT 1 FROM indexacao i WHERE i.nu_cnpj = d.nu_cnpj AND i.id_docgrid = d.id_docgrid
                  AND i.id_grupo = pd_docgrid_filtrarged.id_grupo)
      AND NOT EXISTS (
          SELECT 1 FROM jsonb_array_elements(coalesce(pd_docgrid_filtrarged.ds_filtro, '[]')::jsonb) AS c
          WHERE NOT EXISTS (
              SELECT 1 FROM indexacao i
              LEFT JOIN grupo_atributo f ON f.nu_cnpj = i.nu_cnpj AND f.id_grupo = i.id_grupo AND f.sq_atributo = i.sq_atributofilho
              WHERE i.nu_cnpj = d.nu_cnpj AND i.id_docgrid = d.id_docgrid AND i.id_grupo = pd_docgrid_filtrarged.id_grupo
                AND i.sq_atributo = (c ->> 'sq_atributo')::integer
                AND coalesce(i.ds_valor, f.nm_atributo, '') ILIKE '%' || (c ->> 'ds_valor') || '%'))
    ORDER BY d.nm_arquivo, d.id_docgrid;
$$;

CREATE OR REPLACE FUNCTION pd_docgrid_obterufunidadegestora(nu_cnpj varchar)
RETURNS TABLE (sg_uf varchar) LANGUAGE sql AS $$
    SELECT u.sg_uf FROM unid_gestora u WHERE u.nu_cnpj = pd_docgrid_obterufunidadegestora.nu_cnpj;
$$;

-- ---------------------------------------------------------------------------------------------
-- Usuário do Tribunal de Contas (a senha chega e sai cifrada)
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION pd_docgrid_obtersenhausuariotribunal(nu_cnpj varchar, nu_cpfusuario varchar)
RETURNS TABLE (ds_senha varchar, nu_cpftribunal varchar) LANGUAGE sql AS $$
    SELECT t.ds_senha, t.nu_cpftribunal FROM docgrid_usuariotribunal t
    WHERE t.nu_cnpj = pd_docgrid_obtersenhausuariotribunal.nu_cnpj AND t.nu_cpfusuario = pd_docgrid_obtersenhausuariotribunal.nu_cpfusuario;
$$;

CREATE OR REPLACE FUNCTION pd_docgrid_salvarusuariotribunal(nu_cnpj varchar, nu_cpfusuario varchar, nu_cpftribunal varchar,
                                                            ds_senha varchar)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO docgrid_usuariotribunal (nu_cnpj, nu_cpfusuario, nu_cpftribunal, ds_senha)
    VALUES (nu_cnpj, nu_cpfusuario, nu_cpftribunal, ds_senha)
    ON CONFLICT (nu_cnpj, nu_cpfusuario) DO UPDATE SET nu_cpftribunal = EXCLUDED.nu_cpftribunal, ds_senha = EXCLUDED.ds_senha;
$$;
