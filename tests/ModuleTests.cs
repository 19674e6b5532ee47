using System;
using Xunit;
using CrtImplementationDetails;

public unsafe class ModuleTests
{
    [Fact]
    public void LoadingRunsEveryStage()
    {
        Assert.Equal(1, Module1.initialized);
        Assert.Equal(1, Module1.cd);
        Assert.True(Module1.ca);
        Assert.Equal(Progress.State.Finished, Module1.vtablesState);
        Assert.Equal(Progress.State.Finished, Module1.perProcessState);
        Assert.Equal(Progress.State.Finished, Module1.perAppDomainState);
        // The module has no native initializers, so that stage does not run.
        Assert.Equal(Progress.State.NotStarted, Module1.nativeState);
    }

    [Fact]
    public void DomainUnloadUndoesTheStartOnce()
    {
        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.Equal(0, Module1.initialized);
        Assert.Equal(0, Module1.cd);
        Assert.False(Module1.ca);
        Assert.Equal(Progress.State.NotStarted, Module1.vtablesState);
        Assert.Equal(Progress.State.NotStarted, Module1.perProcessState);
        Assert.Equal(Progress.State.NotStarted, Module1.perAppDomainState);
        Assert.True(Module1.co == null && Module1.__onexitbegin_app_domain == null);

        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.Equal(0, Module1.cd);

        // A later load starts again from NotStarted.
        Module1.ModuleLoad();
        Assert.Equal(1, Module1.initialized);
        Assert.Equal(1, Module1.cd);
        Assert.Equal(Progress.State.Finished, Module1.perProcessState);
    }
}
