-- Base comum do banco "ged" no PostgreSQL, que faz as vezes dos bancos SQL Server do GED
-- (alriria_Ged, alriRia_Componentes, alriRia_Contabilis, OpenFire) através de stubs/SqlServer.
-- Os scripts database/*.sql rodam em ordem de nome, como o usuário ged, num banco recém-criado
-- (stubs/iniciar.sh). Este guarda o que for comum a todos: extensões, tipos, funções auxiliares.

SET client_min_messages = warning;
