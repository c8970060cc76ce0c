-- Pastas (Diretorio, 002) da árvore do GED (GedFolders): uma função por procedure.
--
-- Regras: o nome da pasta é obrigatório e único entre as irmãs fora da lixeira. Excluir (pe_)
-- põe a pasta na lixeira (fl_lixeira; as subpastas vão junto); recortar e colar a tira de lá;
-- pd_excluirdiretorio e pd_esvaziarlixeira apagam de vez as pastas, as subpastas e os seus
-- documentos. Os documentos de uma pasta são as linhas de docgrid com a nu_key dela. Uma pasta
-- protegida (fl_protegido) só aparece para quem a criou e para o usuário root (nu_cpfusuario
-- nulo em pd_obterdiretorio).

ALTER TABLE diretorio ADD COLUMN IF NOT EXISTS dt_criacao timestamp NOT NULL DEFAULT now();
ALTER TABLE docgrid ADD COLUMN IF NOT EXISTS nu_key varchar;

-- ---------------------------------------------------------------------------------------------
-- Auxiliares
-- ---------------------------------------------------------------------------------------------

-- A pasta e todas as suas subpastas.
CREATE OR REPLACE FUNCTION fn_subdiretorios(p_cnpj varchar, p_sq integer)
RETURNS TABLE (sq_diretorio integer, nu_key varchar) LANGUAGE sql AS $$
    WITH RECURSIVE arvore AS (
        SELECT d.sq_diretorio, d.nu_key FROM diretorio d WHERE d.nu_cnpj = p_cnpj AND d.sq_diretorio = p_sq
        UNION ALL
        SELECT d.sq_diretorio, d.nu_key FROM diretorio d JOIN arvore a ON d.sq_diretoriopai = a.sq_diretorio
        WHERE d.nu_cnpj = p_cnpj
    )
    SELECT * FROM arvore;
$$;

CREATE OR REPLACE FUNCTION fn_validarnomediretorio(p_cnpj varchar, p_sq integer, p_pai integer, p_nome varchar)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    IF coalesce(trim(p_nome), '') = '' THEN
        RAISE EXCEPTION 'Informe o nome da pasta.';
    END IF;
    IF EXISTS (SELECT 1 FROM diretorio d
               WHERE d.nu_cnpj = p_cnpj AND d.sq_diretoriopai IS NOT DISTINCT FROM p_pai AND NOT d.fl_lixeira
                 AND d.sq_diretorio IS DISTINCT FROM p_sq AND lower(d.nm_diretorio) = lower(trim(p_nome))) THEN
        RAISE EXCEPTION 'Já existe uma pasta com o nome "%" neste local.', trim(p_nome);
    END IF;
END;
$$;

-- As colunas de uma tabela que uma cópia de linha leva (sem as de identidade/sequência e sem as
-- trocadas pela cópia).
CREATE OR REPLACE FUNCTION fn_colunascopia(p_tabela varchar, p_sem varchar[])
RETURNS varchar LANGUAGE sql AS $$
    SELECT string_agg(quote_ident(c.column_name), ', ' ORDER BY c.ordinal_position)
    FROM information_schema.columns c
    WHERE c.table_schema = current_schema() AND c.table_name = p_tabela AND c.is_identity = 'NO'
      AND coalesce(c.column_default, '') NOT LIKE 'nextval(%' AND NOT c.column_name = ANY (p_sem);
$$;

-- Apaga os documentos das chaves e as linhas ligadas a eles (toda tabela com id_docgrid).
CREATE OR REPLACE FUNCTION fn_excluirdocumentos(p_cnpj varchar, p_chaves varchar[], p_pastas integer[])
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_ids integer[];
    v_tabela varchar;
BEGIN
    SELECT array_agg(d.id_docgrid) INTO v_ids FROM docgrid d
    WHERE d.nu_cnpj = p_cnpj AND (d.nu_key = ANY (p_chaves) OR d.sq_diretorio = ANY (p_pastas));
    IF v_ids IS NULL THEN
        RETURN;
    END IF;
    FOR v_tabela IN SELECT c.table_name FROM information_schema.columns c JOIN information_schema.tables t USING (table_schema, table_name)
                    WHERE c.table_schema = current_schema() AND c.column_name = 'id_docgrid' AND c.table_name <> 'docgrid'
                      AND t.table_type = 'BASE TABLE' LOOP
        EXECUTE format('DELETE FROM %I WHERE id_docgrid = ANY ($1)', v_tabela) USING v_ids;
    END LOOP;
    DELETE FROM docgrid d WHERE d.id_docgrid = ANY (v_ids);
END;
$$;

-- Copia os documentos (fora da lixeira) de uma chave para outra, com as linhas ligadas a eles.
CREATE OR REPLACE FUNCTION fn_copiardocumentos(p_cnpj varchar, p_origem varchar, p_destino varchar, p_pasta integer)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_antigo integer;
    v_novo integer;
    v_tabela varchar;
    v_colunas varchar := fn_colunascopia('docgrid', ARRAY['nu_key', 'sq_diretorio']);
BEGIN
    FOR v_antigo IN SELECT d.id_docgrid FROM docgrid d
                    WHERE d.nu_cnpj = p_cnpj AND d.nu_key = p_origem AND NOT d.fl_lixeira ORDER BY d.id_docgrid LOOP
        EXECUTE format('INSERT INTO docgrid (%1$s, nu_key, sq_diretorio) SELECT %1$s, $2, $3 FROM docgrid WHERE id_docgrid = $1 RETURNING id_docgrid', v_colunas)
            INTO v_novo USING v_antigo, p_destino, p_pasta;
        FOR v_tabela IN SELECT c.table_name FROM information_schema.columns c JOIN information_schema.tables t USING (table_schema, table_name)
                        WHERE c.table_schema = current_schema() AND c.column_name = 'id_docgrid' AND c.table_name <> 'docgrid'
                          AND t.table_type = 'BASE TABLE' LOOP
            EXECUTE format('INSERT INTO %1$I (%2$s, id_docgrid) SELECT %2$s, $2 FROM %1$I WHERE id_docgrid = $1',
                           v_tabela, fn_colunascopia(v_tabela, ARRAY['id_docgrid'])) USING v_antigo, v_novo;
        END LOOP;
    END LOOP;
END;
$$;

-- ---------------------------------------------------------------------------------------------
-- Procedures de Diretorio
-- ---------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION pi_diretorio(INOUT sq_diretorio integer DEFAULT NULL, nu_cnpj varchar DEFAULT NULL, sq_diretoriopai integer DEFAULT NULL,
                                        nm_diretorio varchar DEFAULT NULL, nu_cpfusuario varchar DEFAULT NULL, fl_protegido boolean DEFAULT false)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    PERFORM fn_validarnomediretorio(pi_diretorio.nu_cnpj, NULL, pi_diretorio.sq_diretoriopai, pi_diretorio.nm_diretorio);
    INSERT INTO diretorio (nu_cnpj, sq_diretoriopai, nm_diretorio, nu_cpfusuario, fl_protegido)
    VALUES (pi_diretorio.nu_cnpj, pi_diretorio.sq_diretoriopai, trim(pi_diretorio.nm_diretorio), pi_diretorio.nu_cpfusuario,
            coalesce(pi_diretorio.fl_protegido, false))
    RETURNING diretorio.sq_diretorio INTO pi_diretorio.sq_diretorio;
END;
$$;

-- Grava os dados da pasta (as Propriedades gravam fl_protegido por aqui).
CREATE OR REPLACE FUNCTION pa_diretorio(sq_diretorio integer, nu_cnpj varchar, sq_diretoriopai integer, nm_diretorio varchar,
                                        nu_cpfusuario varchar, fl_protegido boolean)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    PERFORM fn_validarnomediretorio(pa_diretorio.nu_cnpj, pa_diretorio.sq_diretorio, pa_diretorio.sq_diretoriopai, pa_diretorio.nm_diretorio);
    UPDATE diretorio d
    SET sq_diretoriopai = pa_diretorio.sq_diretoriopai, nm_diretorio = trim(pa_diretorio.nm_diretorio),
        nu_cpfusuario = pa_diretorio.nu_cpfusuario, fl_protegido = coalesce(pa_diretorio.fl_protegido, false)
    WHERE d.nu_cnpj = pa_diretorio.nu_cnpj AND d.sq_diretorio = pa_diretorio.sq_diretorio;
END;
$$;

-- Excluir a pasta põe a pasta (e com ela as subpastas) na lixeira.
CREATE OR REPLACE FUNCTION pe_diretorio(sq_diretorio integer, nu_cnpj varchar)
RETURNS void LANGUAGE sql AS $$
    UPDATE diretorio d SET fl_lixeira = true
    WHERE d.nu_cnpj = pe_diretorio.nu_cnpj AND d.sq_diretorio = pe_diretorio.sq_diretorio;
$$;

-- As pastas da unidade que o usuário vê (todas, para o root); nu_key limita à pasta da chave.
CREATE OR REPLACE FUNCTION pd_obterdiretorio(nu_cnpj varchar, nu_cpfusuario varchar DEFAULT NULL, nu_key varchar DEFAULT NULL)
RETURNS TABLE (sq_diretorio integer, sq_diretoriopai integer, nm_diretorio varchar, nu_cpfusuario varchar,
               fl_protegido boolean, nu_key varchar, fl_lixeira boolean) LANGUAGE sql AS $$
    SELECT d.sq_diretorio, d.sq_diretoriopai, d.nm_diretorio, d.nu_cpfusuario, d.fl_protegido, d.nu_key, d.fl_lixeira
    FROM diretorio d
    WHERE d.nu_cnpj = pd_obterdiretorio.nu_cnpj
      AND (pd_obterdiretorio.nu_key IS NULL OR d.nu_key = pd_obterdiretorio.nu_key)
      AND (pd_obterdiretorio.nu_cpfusuario IS NULL OR NOT d.fl_protegido OR d.nu_cpfusuario = pd_obterdiretorio.nu_cpfusuario)
    ORDER BY lower(d.nm_diretorio), d.sq_diretorio;
$$;

CREATE OR REPLACE FUNCTION pd_renomeardiretorio(nu_cnpj varchar, sq_diretorio integer, nm_diretorio varchar)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    PERFORM fn_validarnomediretorio(pd_renomeardiretorio.nu_cnpj, pd_renomeardiretorio.sq_diretorio,
        (SELECT d.sq_diretoriopai FROM diretorio d WHERE d.nu_cnpj = pd_renomeardiretorio.nu_cnpj AND d.sq_diretorio = pd_renomeardiretorio.sq_diretorio),
        pd_renomeardiretorio.nm_diretorio);
    UPDATE diretorio d SET nm_diretorio = trim(pd_renomeardiretorio.nm_diretorio)
    WHERE d.nu_cnpj = pd_renomeardiretorio.nu_cnpj AND d.sq_diretorio = pd_renomeardiretorio.sq_diretorio;
END;
$$;

-- Uma linha: a pasta, quem a criou e o que ela contém (subpastas e documentos fora da lixeira).
CREATE OR REPLACE FUNCTION pd_obterpropriedadesdiretorio(nu_cnpj varchar, sq_diretorio integer)
RETURNS TABLE (nm_diretorio varchar, dt_criacao timestamp, nu_cpfusuario varchar, nm_usuario varchar, fl_protegido boolean,
               fl_lixeira boolean, qt_diretorios integer, qt_arquivos integer, qt_paginas integer, qt_bytes bigint) LANGUAGE sql AS $$
    WITH sub AS (SELECT * FROM fn_subdiretorios(pd_obterpropriedadesdiretorio.nu_cnpj, pd_obterpropriedadesdiretorio.sq_diretorio))
    SELECT d.nm_diretorio, d.dt_criacao, d.nu_cpfusuario, u.nm_usuario, d.fl_protegido, d.fl_lixeira,
           (SELECT count(*) - 1 FROM sub)::integer,
           count(g.id_docgrid)::integer, coalesce(sum(g.nu_paginas), 0)::integer, coalesce(sum(g.nu_bytes), 0)::bigint
    FROM diretorio d
    LEFT JOIN usuario u ON u.nu_cpf = d.nu_cpfusuario
    LEFT JOIN docgrid g ON g.nu_cnpj = d.nu_cnpj AND NOT g.fl_lixeira AND g.nu_key IN (SELECT sub.nu_key FROM sub)
    WHERE d.nu_cnpj = pd_obterpropriedadesdiretorio.nu_cnpj AND d.sq_diretorio = pd_obterpropriedadesdiretorio.sq_diretorio
    GROUP BY d.nm_diretorio, d.dt_criacao, d.nu_cpfusuario, u.nm_usuario, d.fl_protegido, d.fl_lixeira;
$$;

CREATE OR REPLACE FUNCTION pd_obternukeydiretorio(nu_cnpj varchar, sq_diretorio integer)
RETURNS TABLE (nu_key varchar) LANGUAGE sql AS $$
    SELECT d.nu_key FROM diretorio d
    WHERE d.nu_cnpj = pd_obternukeydiretorio.nu_cnpj AND d.sq_diretorio = pd_obternukeydiretorio.sq_diretorio;
$$;

CREATE OR REPLACE FUNCTION pd_salvarnukeydiretorio(nu_cnpj varchar, sq_diretorio integer, nu_key varchar)
RETURNS void LANGUAGE sql AS $$
    UPDATE diretorio d SET nu_key = pd_salvarnukeydiretorio.nu_key
    WHERE d.nu_cnpj = pd_salvarnukeydiretorio.nu_cnpj AND d.sq_diretorio = pd_salvarnukeydiretorio.sq_diretorio;
$$;

-- Apaga de vez a pasta, as subpastas e os seus documentos.
CREATE OR REPLACE FUNCTION pd_excluirdiretorio(nu_cnpj varchar, sq_diretorio integer)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_chaves varchar[];
    v_pastas integer[];
BEGIN
    SELECT array_agg(s.nu_key), array_agg(s.sq_diretorio) INTO v_chaves, v_pastas
    FROM fn_subdiretorios(pd_excluirdiretorio.nu_cnpj, pd_excluirdiretorio.sq_diretorio) s;
    PERFORM fn_excluirdocumentos(pd_excluirdiretorio.nu_cnpj, v_chaves, v_pastas);
    DELETE FROM diretorio d WHERE d.nu_cnpj = pd_excluirdiretorio.nu_cnpj AND d.sq_diretorio = ANY (v_pastas);
END;
$$;

-- Apaga de vez as pastas da lixeira da unidade.
CREATE OR REPLACE FUNCTION pd_esvaziarlixeira(nu_cnpj varchar)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_sq integer;
BEGIN
    FOR v_sq IN SELECT d.sq_diretorio FROM diretorio d WHERE d.nu_cnpj = pd_esvaziarlixeira.nu_cnpj AND d.fl_lixeira LOOP
        IF EXISTS (SELECT 1 FROM diretorio d WHERE d.nu_cnpj = pd_esvaziarlixeira.nu_cnpj AND d.sq_diretorio = v_sq) THEN
            PERFORM pd_excluirdiretorio(pd_esvaziarlixeira.nu_cnpj, v_sq);
        END IF;
    END LOOP;
END;
$$;

-- Cola a pasta em sq_diretoriopai (nulo: no primeiro nível). Recortar move a pasta (e a tira da
-- lixeira); copiar copia a pasta, as subpastas e os documentos, com novas chaves, e põe
-- " - Cópia" no nome quando ele já existe no destino.
CREATE OR REPLACE FUNCTION pd_copiardiretorio(nu_cnpj varchar, sq_diretorio integer, sq_diretoriopai integer,
                                              nu_cpfusuario varchar, fl_recortar boolean)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_cnpj varchar := pd_copiardiretorio.nu_cnpj;
    v_nome varchar;
    v_novo integer;
    v_origem record;
    v_mapa jsonb;
BEGIN
    IF pd_copiardiretorio.sq_diretoriopai IN (SELECT s.sq_diretorio FROM fn_subdiretorios(v_cnpj, pd_copiardiretorio.sq_diretorio) s) THEN
        RAISE EXCEPTION 'Não é possível colar a pasta dentro dela mesma.';
    END IF;
    SELECT d.nm_diretorio INTO v_nome FROM diretorio d WHERE d.nu_cnpj = v_cnpj AND d.sq_diretorio = pd_copiardiretorio.sq_diretorio;
    IF v_nome IS NULL THEN
        RAISE EXCEPTION 'A pasta não existe mais.';
    END IF;

    IF coalesce(pd_copiardiretorio.fl_recortar, false) THEN
        PERFORM fn_validarnomediretorio(v_cnpj, pd_copiardiretorio.sq_diretorio, pd_copiardiretorio.sq_diretoriopai, v_nome);
        UPDATE diretorio d SET sq_diretoriopai = pd_copiardiretorio.sq_diretoriopai, fl_lixeira = false
        WHERE d.nu_cnpj = v_cnpj AND d.sq_diretorio = pd_copiardiretorio.sq_diretorio;
        RETURN;
    END IF;

    WHILE EXISTS (SELECT 1 FROM diretorio d WHERE d.nu_cnpj = v_cnpj AND d.sq_diretoriopai IS NOT DISTINCT FROM pd_copiardiretorio.sq_diretoriopai
                  AND NOT d.fl_lixeira AND lower(d.nm_diretorio) = lower(v_nome)) LOOP
        v_nome := v_nome || ' - Cópia';
    END LOOP;

    -- As pastas de origem, pais antes dos filhos; v_mapa leva o número antigo ao novo.
    v_mapa := '{}';
    FOR v_origem IN WITH RECURSIVE arvore AS (
                        SELECT d.*, 0 AS nivel FROM diretorio d WHERE d.nu_cnpj = v_cnpj AND d.sq_diretorio = pd_copiardiretorio.sq_diretorio
                        UNION ALL
                        SELECT d.*, a.nivel + 1 FROM diretorio d JOIN arvore a ON d.sq_diretoriopai = a.sq_diretorio
                        WHERE d.nu_cnpj = v_cnpj AND NOT d.fl_lixeira)
                    SELECT * FROM arvore ORDER BY nivel, sq_diretorio LOOP
        INSERT INTO diretorio (nu_cnpj, sq_diretoriopai, nm_diretorio, nu_cpfusuario, fl_protegido, nu_key)
        VALUES (v_cnpj,
                CASE WHEN v_origem.nivel = 0 THEN pd_copiardiretorio.sq_diretoriopai ELSE (v_mapa ->> v_origem.sq_diretoriopai::text)::integer END,
                CASE WHEN v_origem.nivel = 0 THEN v_nome ELSE v_origem.nm_diretorio END,
                pd_copiardiretorio.nu_cpfusuario, v_origem.fl_protegido,
                CASE WHEN v_origem.nu_key IS NOT NULL THEN gen_random_uuid()::varchar END)
        RETURNING diretorio.sq_diretorio INTO v_novo;
        v_mapa := v_mapa || jsonb_build_object(v_origem.sq_diretorio::text, v_novo);
        IF v_origem.nu_key IS NOT NULL THEN
            PERFORM fn_copiardocumentos(v_cnpj, v_origem.nu_key,
                                        (SELECT d.nu_key FROM diretorio d WHERE d.nu_cnpj = v_cnpj AND d.sq_diretorio = v_novo), v_novo);
        END IF;
    END LOOP;
END;
$$;
