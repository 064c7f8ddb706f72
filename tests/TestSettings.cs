using Xunit;

// The suite's link settings (CConstant.m_isNetwork, the stand-in addresses) are process-wide: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
