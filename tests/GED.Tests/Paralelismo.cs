using Xunit;

// Os testes abrem formulários do Windows Forms, que o Mono atende numa só fila de mensagens:
// rodam um de cada vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
