-- Auxiliares do Tauro: os filtros salvos de relatório (ReportFilterModel), por sistema, unidade,
-- usuário e relatório.

CREATE TABLE IF NOT EXISTS filtro (
    sq_filtro   serial PRIMARY KEY,
    sq_sistema  integer,
    nu_cnpj     varchar,
    nu_cpf      varchar,
    nm_report   varchar,
    nm_filtro   varchar,
    ds_filtros  text,
    fl_publico  boolean NOT NULL DEFAULT false
);

-- Sem sq_filtro, inclui o filtro e devolve o número; com ele, altera o filtro desse número.
CREATE OR REPLACE FUNCTION pd_filtro_salvar(INOUT sq_filtro integer, sq_sistema integer, nu_cnpj varchar, nu_cpf varchar,
                                            nm_report varchar, nm_filtro varchar, ds_filtros varchar, fl_publico boolean)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    IF pd_filtro_salvar.sq_filtro IS NULL THEN
        INSERT INTO filtro (sq_sistema, nu_cnpj, nu_cpf, nm_report, nm_filtro, ds_filtros, fl_publico)
        VALUES (pd_filtro_salvar.sq_sistema, pd_filtro_salvar.nu_cnpj, pd_filtro_salvar.nu_cpf, pd_filtro_salvar.nm_report,
                pd_filtro_salvar.nm_filtro, pd_filtro_salvar.ds_filtros, coalesce(pd_filtro_salvar.fl_publico, false))
        RETURNING filtro.sq_filtro INTO pd_filtro_salvar.sq_filtro;
    ELSE
        UPDATE filtro SET sq_sistema = pd_filtro_salvar.sq_sistema, nu_cnpj = pd_filtro_salvar.nu_cnpj,
               nu_cpf = pd_filtro_salvar.nu_cpf, nm_report = pd_filtro_salvar.nm_report, nm_filtro = pd_filtro_salvar.nm_filtro,
               ds_filtros = pd_filtro_salvar.ds_filtros, fl_publico = coalesce(pd_filtro_salvar.fl_publico, false)
        WHERE filtro.sq_filtro = pd_filtro_salvar.sq_filtro;
    END IF;
END;
$$;

-- Exclui o filtro do usuário no relatório da unidade; linhas_afetadas diz se havia um.
CREATE OR REPLACE FUNCTION pd_global_excluirfiltro(nu_cnpj varchar, nu_cpf varchar, nm_report varchar, sq_filtro integer)
RETURNS TABLE (linhas_afetadas integer) LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    DELETE FROM filtro
    WHERE filtro.nu_cnpj = pd_global_excluirfiltro.nu_cnpj AND filtro.nu_cpf = pd_global_excluirfiltro.nu_cpf
      AND filtro.nm_report = pd_global_excluirfiltro.nm_report AND filtro.sq_filtro = pd_global_excluirfiltro.sq_filtro;
    GET DIAGNOSTICS linhas_afetadas = ROW_COUNT;
    RETURN NEXT;
END;
$$;
