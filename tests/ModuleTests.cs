/*
 * Checks the start-up state that Module1 records. After loading, every stage but the native one is
 * Finished, and DomainUnload resets them all. A second unload changes nothing, and ModuleLoad then
 * starts again.
 */
using System;
using Xunit;
using CrtImplementationDetails;

public unsafe class ModuleTests
{
    [Fact]
    public void LoadingRunsEveryStage()
    {
        Assert.Equal(1, Module1.initialized);
        Assert.Equal(1, Module1.domainCount);
        Assert.True(Module1.perProcessInitialized);
        Assert.Equal(Progress.State.Finished, Module1.vtablesState);
        Assert.Equal(Progress.State.Finished, Module1.perProcessState);
        Assert.Equal(Progress.State.Finished, Module1.perAppDomainState);
        // The module has no native initializers, so that stage does not run.
        Assert.Equal(Progress.State.NotStarted, Module1.nativeState);
    }

    [Fact]
    public void DomainUnloadUndoesTheStartOnce()
    {
        // The first unload sets the counters to 0, returns each stage to NotStarted and clears
        // both exit lists.
        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.Equal(0, Module1.initialized);
        Assert.Equal(0, Module1.domainCount);
        Assert.False(Module1.perProcessInitialized);
        Assert.Equal(Progress.State.NotStarted, Module1.vtablesState);
        Assert.Equal(Progress.State.NotStarted, Module1.perProcessState);
        Assert.Equal(Progress.State.NotStarted, Module1.perAppDomainState);
        Assert.True(Module1.__onexitbegin_m == null && Module1.__onexitbegin_app_domain == null);

        // A second unload leaves domainCount at 0 rather than taking it below.
        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.Equal(0, Module1.domainCount);

        // A later load starts again from NotStarted.
        Module1.ModuleLoad();
        Assert.Equal(1, Module1.initialized);
        Assert.Equal(1, Module1.domainCount);
        Assert.Equal(Progress.State.Finished, Module1.perProcessState);
    }
}
